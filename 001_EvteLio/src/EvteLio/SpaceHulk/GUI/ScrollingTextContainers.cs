/*
 * Stacks label containers vertically and, while enabled, moves this transform upward at
 * scrollSpeed until it reaches the stack height. Awake lays out the containers and computes
 * endHeight. OnEnable starts the movement, and OnDisable puts the transform back at the start
 * height.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class ScrollingTextContainers : MonoBehaviour
    {
        [SerializeField]
        private LabelHandler[] textContainers;
        private bool isActive;
        [SerializeField]
        private float startHeight;
        [SerializeField]
        private float endHeight;
        [SerializeField]
        private float scrollSpeed = 50f;

        private void Awake()
        {
            // Set nullptr because of missing achievement code
            textContainers[1] = null;

            // Each non-null container sits at the running y, which then drops by its text size
            // plus a 30-unit gap; texts of 100 and 50 land at 0 and -130 and give an end height of
            // 210.
            var textContainerHeight = 30f;
            // Overwrites the serialized startHeight with the current local y.
            startHeight = transform.localPosition.y;

            float tmpY = 0;
            for (int i = 0; i < textContainers.Length; i++)
            {
                if (textContainers[i] != null)
                {
                    
                    Vector3 pos = textContainers[i].transform.localPosition;
                    pos.y = tmpY; 
                    textContainers[i].transform.localPosition = pos;
                    tmpY -= textContainers[i].GetTextSize() + textContainerHeight;
                }
            }

            endHeight = Mathf.Abs(tmpY);
        }

        private void LateUpdate()
        {
            if (isActive)
            {
                float newY = transform.localPosition.y + (scrollSpeed * Time.deltaTime);
                transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
                // Stops when the absolute local y reaches endHeight, regardless of where the
                // movement started.
                if (transform.localPosition.y >= endHeight)
                {
                    isActive = false;
                }
            }
        }

        private void OnEnable()
        {
            isActive = true;
        }

        private void OnDisable()
        {
            // Zeroes x and z as well as restoring y.
            transform.localPosition = new Vector3(0, startHeight, 0);
        }
    }
}
