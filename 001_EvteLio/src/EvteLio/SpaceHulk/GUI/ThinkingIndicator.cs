/*
 * A spinner shared through a static instance. StartIndicating shows it and counts one request, and
 * StopIndicating removes one and hides the spinner when none remain. Update turns it in 45-degree
 * steps. Awake must run before any static call, since those calls dereference the instance.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class ThinkingIndicator : MonoBehaviour
    {
        [SerializeField]
        private float rotationSpeed = 100f;

        private static ThinkingIndicator instance;
        private float rotation;
        private int numberOfStarts;

        private void Awake()
        {
            instance = this;    
            IngameGUIManager.SetActive(gameObject, false);

            if (ScaleUI.IsRetina())
            {
                transform.localPosition += new Vector3(0, 150, 0);
            }
        }

        public static void StartIndicating() 
        {
            IngameGUIManager.SetActive(instance.gameObject, true);
            instance.numberOfStarts++;
        }

        public static void StopIndicating() 
        {
            instance.numberOfStarts--;

            // Clamping back to zero keeps surplus stops from leaving a negative count.
            if (instance.numberOfStarts <= 0)
			{
				IngameGUIManager.SetActive(instance.gameObject, false);
                instance.numberOfStarts = 0;
            }
        }

        public static void StopAllIndication()
        {
            // Zeroing first makes the following stop reach -1, which hides the spinner and clamps
            // the count again.
            instance.numberOfStarts = 0;
            StopIndicating();
        }

        public static bool IsIndicating()
        {
            if (instance != null)
            {
                return instance.numberOfStarts > 0;
            }

            return false;
        }

        private void Update()
        {
            rotation += Time.deltaTime * rotationSpeed;
            rotation %= 360;
        
            // Snaps to whole 45-degree steps clockwise; an accumulated rotation of 100 gives step
            // 2, so -90 degrees.
            transform.localRotation = Quaternion.Euler(0, 0, Mathf.Floor(rotation / 45) * -45);
        }
    }
}
