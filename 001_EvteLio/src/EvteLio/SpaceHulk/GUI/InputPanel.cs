/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
namespace EvteLio.SpaceHulk.GUI {

    #region using

    using UnityEngine;

    #endregion

    public class InputPanel : MonoBehaviour {
    }
}
