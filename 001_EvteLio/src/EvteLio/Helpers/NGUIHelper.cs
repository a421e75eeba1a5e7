using UnityEngine;

namespace EvteLio.Helpers
{
    public static class NGUIHelper
    {
        private const string ModalColliderName = "ModalCollider";

        /// <summary>
        /// Puts a screen-sized collider just behind the given window, so clicks outside the window
        /// hit it instead of what lies below. A window gets it only once.
        /// </summary>
        public static void CreateModalCollider(GameObject window)
        {
            if (window.transform.Find(ModalColliderName) != null)
            {
                return;
            }

            GameObject modal = new GameObject(ModalColliderName);
            modal.layer = window.layer;
            modal.transform.parent = window.transform;
            modal.transform.localPosition = new Vector3(0f, 0f, 1f);
            modal.transform.localRotation = Quaternion.identity;
            modal.transform.localScale = Vector3.one;

            BoxCollider collider = modal.AddComponent<BoxCollider>();
            collider.size = new Vector3(Screen.width * 4f, Screen.height * 4f, 1f);
        }
    }
}
