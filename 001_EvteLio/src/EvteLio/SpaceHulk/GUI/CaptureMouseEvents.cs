/*
 * Provides a single full-screen blocker that catches mouse clicks behind a tinted overlay and
 * switches off keyboard hotkeys while shown. Awake sizes its box collider and tint to twice the TV
 * screen size and hides it. EnableFor places it one unit past a given object's depth, turns off
 * GUI keyboard input and plays the tint, and Disable reverses both.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class CaptureMouseEvents : MonoBehaviour {
        
        [SerializeField]
        private UITweener tint;
        private BoxCollider boxCollider;

        void Awake() {
            // Without an SHModel the component does not become Instance and skips its setup.
            if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance == null)
                return;
            Instance = this;
            boxCollider = (BoxCollider)GetComponent<Collider>();
            boxCollider.size = new Vector3(ScreenUtils.GetScreenWidth(ScreenType.TV) * 2.0f, ScreenUtils.GetScreenHeight(ScreenType.TV) * 2.0f, 1.0f);
            tint.transform.localScale = new Vector3(ScreenUtils.GetScreenWidth(ScreenType.TV) * 2.0f, ScreenUtils.GetScreenHeight(ScreenType.TV) * 2.0f, 1.0f);
            IngameGUIManager.SetActive(gameObject, false);
        }

        public static CaptureMouseEvents Instance { get; private set; }

        public static void EnableFor(GameObject gameObject)
        {
            Instance.transform.localPosition = new Vector3(0.0f, 0.0f, gameObject.transform.localPosition.z + 1.0f);
            IngameGUIManager.SetActive(Instance.gameObject, true);
            Manager.GUIManager.RecievesKeyboardInput = false;
            Instance.tint.Play(true);
        }

        public static void Disable()
        {
            try
            {
                // Keyboard input is restored first, so it comes back even if hiding the overlay
                // throws; any exception is logged, not rethrown.
                Manager.GUIManager.RecievesKeyboardInput = true;
                IngameGUIManager.SetActive(Instance.gameObject, false);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Exception in CaptureMouseEvents:Disable => " + ex.Message + " " + ex.StackTrace);
            }
        }

        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
