/*
 * Base class for GUI panels. Awake and Start call the virtual OnAwake and OnStart hooks, so
 * subclasses extend those hooks instead of the Unity messages. After OnStart, Start caches the
 * child colliders and computes a screen-space bounding box that ContainsPoint tests against; the
 * Active setter turns those colliders on or off. When fading is on, each LateUpdate copies the
 * global panel alpha onto the UIPanel.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class Panel : UnityEngine.MonoBehaviour
    {
        protected UIPanel uiPanel { get; set; }

        UnityEngine.Collider[] colliders = null;
        UnityEngine.Bounds boundingBox;

        [UnityEngine.SerializeField]
        bool _fadeWithGlobalAlpha = true;

        bool _active = true;

        void Awake()
        {
            OnAwake();
        }
        protected virtual void OnAwake()
        {
        }

        void Start()
        {
            // Fetched before OnStart so that subclasses can use it there. LateUpdate reads it
            // without a null check whenever fading is on.
            uiPanel = gameObject.GetComponent<UIPanel>();

            OnStart();

            // Get all colliders from this panel and disable them when it's needed
            colliders = gameObject.GetComponentsInChildren<UnityEngine.Collider>();
            UpdateBounds();
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Before Start, colliders is null, so the Active setter only records the flag.
        /// </summary>
        void ToggleAllColliders(bool enable)
        {
            if (colliders == null)
                return;

            foreach (UnityEngine.Collider c in colliders)
                c.enabled = enable;
        }

        public bool Active
        {
            set
            {
                _active = value;
                ToggleAllColliders(value);
            }

            get
            {
                return _active;
            }
        }

        public void UpdateBounds()
        {
            // Widget bounds relative to this transform are offset by this transform's and its
            // parent's local positions plus half the TV screen size. For example, a centre of
            // (0,0) with zero offsets on a 1920x1080 screen becomes (960,540).
            boundingBox = NGUIMath.CalculateRelativeWidgetBounds(transform);

            // Fit the panel on the screen
            Vector3 center = boundingBox.center;
            center.y += transform.localPosition.y;
            center.x += transform.localPosition.x;
            center.y += transform.parent.localPosition.y;
            center.x += transform.parent.localPosition.x;

            center.y += ScreenUtils.GetScreenHeight(ScreenType.TV) / 2f;
            center.x += ScreenUtils.GetScreenWidth(ScreenType.TV) / 2f;

            // force the z position to 0 for fixing pinlimits
            center.z = 0;

            boundingBox.center = center;

            Vector3 size = boundingBox.size;
            // Pads x and y by 10 units. z is fixed at size 10 around centre 0, so a point at z 0
            // falls inside.
            size.x += 10;
            size.y += 10;
            size.z = 10;
            boundingBox.size = size;
        }

        public bool FadeWithGlobalPanelAlpha
        {
            get { return _fadeWithGlobalAlpha; }
            set { _fadeWithGlobalAlpha = value; }
        }

        public bool ContainsPoint(Vector3 point)
        {
            // The point must be in the same shifted screen coordinates as the box.
            return boundingBox.Contains(point);
        }

        void OnEnable()
        {
            // Keeps the GameObject's active state in step with this component. On the first
            // activation, OnEnable runs before Start, so UpdateBounds runs once before OnStart.
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
            UpdateBounds();
        }

        void OnDisable()
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }

        void LateUpdate()
        {
            if (_fadeWithGlobalAlpha)
                uiPanel.alpha = GUIGlobalColorManager.Instance.PanelAlpha;
        }
    }
}
