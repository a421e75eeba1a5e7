/*
 * A horizontal slider whose track length is the background's x scale. A trigger box collider over
 * the track receives press and drag events. The handle's x position maps linearly to a value from
 * 0 to maxValue. Setting Result moves the handle without raising onChange, while dragging moves it
 * and raises onChange with the new value.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class Slider : MonoBehaviour
    {
        private float length;
        [SerializeField]
        private UISprite sliderHandle;
        [SerializeField]
        private UISprite background;
        [SerializeField]
        private ForwardEvent onChange;

        public float Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
                var sliderPos = sliderHandle.transform.localPosition;
                // Value to position: with maxValue 1 and length 200, a value of 0.25 puts the
                // handle at x 50.
                sliderPos.x = result / maxValue * length;
                sliderHandle.transform.localPosition = sliderPos;
                sliderHandle.MarkAsChanged();
            }
        }

        private Vector3 unrestrictedPos;
        [SerializeField]
        private float maxValue = 1f;

        [SerializeField]
        private float result;

        void Start()
        {
            length = background.transform.localScale.x;
            // Re-applies the serialized value through the setter so the handle starts at the
            // matching spot.
            Result = result;

            var collider = GetComponent<Collider>() as BoxCollider;
            if (collider == null)
            {
                collider = gameObject.AddComponent<BoxCollider>();
            }

            // The box spans the track from x 0 to length, so hits anywhere along it land on this
            // collider.
            collider.size = new Vector3(length, 25, 1);
            collider.center = new Vector3(length / 2, -8, 0);
            collider.isTrigger = true;

            // Removing the handle's own collider and forwarder lets hits fall through to the track
            // collider.
            if (sliderHandle.GetComponent<Collider>() != null)
            {
                Destroy(sliderHandle.GetComponent<Collider>());
            }

            UIForwardEvents temp = sliderHandle.GetComponent<UIForwardEvents>();
            if (temp != null)
            {
                Destroy(temp);
            }
        }
         
        public void ExecuteonChange()
        {
            onChange.Execute(result);
        }

        void OnPress(bool isDown)
        {
            // A press is treated as a zero drag, so a click jumps the handle to the pointer.
            OnDrag(Vector2.zero);
        }

        void OnDrag(Vector2 delta)
        {
            // Ignores hits on any collider other than this slider's.
            if (UICamera.lastHit.collider != this.GetComponent<Collider>())
            {
                return;
            }

            // The hit's local x is used unclamped; a hit at x 150 on a 200-long track with
            // maxValue 10 yields 7.5.
            unrestrictedPos.x = this.transform.InverseTransformPoint(UICamera.lastHit.point).x;
            sliderHandle.transform.localPosition = unrestrictedPos;
            sliderHandle.MarkAsChanged();

            result = unrestrictedPos.x / length * maxValue;
            onChange.Execute(result);
        }
    }
}
