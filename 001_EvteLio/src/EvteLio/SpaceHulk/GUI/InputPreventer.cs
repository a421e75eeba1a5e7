/*
 * A singleton blocker that GUIScreenManager.InTransition switches on while screen transitions run.
 * While its GameObject is active, OnGUI marks every key and mouse IMGUI event as used. The static
 * Enabled property reads false and ignores writes when no instance exists.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class InputPreventer : MonoBehaviour
    {
        private static InputPreventer instance;

        private void Awake()
        {
            instance = this;
            transform.localPosition = new Vector3(0, 0, 10);
            // Starts inactive, so input flows until the first transition begins.
            IngameGUIManager.SetActive(gameObject, false);
        }

        public static bool Enabled
        {
            get
            {
                return instance == null ? false : instance.gameObject.activeSelf;
            }
            set
            {
                if (instance == null)
                    return;
                IngameGUIManager.SetActive(instance.gameObject, value);
            }
        }

        private void OnGUI()
        {
            if (Event.current.isKey || Event.current.isMouse)
            {
                Event.current.Use();
            }
        }
    }
}
