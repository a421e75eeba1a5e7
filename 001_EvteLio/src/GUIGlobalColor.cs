using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class GUIGlobalColor : MonoBehaviour {

    // Use this for initialization
    void Start () {
         // Logs that this component is still present in the scene; it has no other behaviour.
         Debugger.Log(DebugCategory.GUI, "Remove:" + this);
    }
}
