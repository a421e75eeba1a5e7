/*
 * Swaps a blip's visible model between normalBlipObject and a dormant model. The prefab is loaded
 * once into a static field shared by all switchers, and each switcher instantiates it lazily as a
 * sibling of normalBlipObject.
 */
using UnityEngine;

public class DormantBlipSwitcher : MonoBehaviour {

    public GameObject normalBlipObject;

    private static GameObject dormantBlipObjectLoaded = null;

    private GameObject dormantBlipObject;

    private bool dormantState;

    public void SwitchDormantState(bool dormant) {
        // dormantState starts false, so a first call with false does nothing and loads nothing.
        if (this.dormantState == dormant) return;
        if (dormantBlipObjectLoaded == null) {
            dormantBlipObjectLoaded = Resources.Load("Units/Blip/prefab/DormantBlip") as GameObject;
        }

        if (dormantBlipObject == null) {
            dormantBlipObject = Instantiate(dormantBlipObjectLoaded);
            dormantBlipObject.transform.parent = normalBlipObject.transform.parent;
            dormantBlipObject.transform.localPosition = Vector3.zero;
            dormantBlipObject.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
        }

        InternalSwitchDormantState(dormant);
    }

    private void InternalSwitchDormantState(bool dormant) {
        normalBlipObject.SetActive(!dormant);
        dormantBlipObject.SetActive(dormant);

        dormantState = dormant;
    }

}
