/*
 * Moves this object along its local z axis according to the TV screen's aspect ratio. The ratio is
 * clamped to the serialized range, then used to interpolate between minCorrection and
 * maxCorrection. The correction runs on Awake and again in the first OnGUI, after which the
 * component disables itself in play mode; in edit mode it runs on every OnGUI. Instance is set on
 * Start and cleared on destroy.
 */
namespace EvteLio.SpaceHulk.GUI {
	using UnityEngine;

	[ExecuteInEditMode]
	public class AspectCorrection : MonoBehaviour {
		public static AspectCorrection Instance { get; private set; }
		#region Fields
        public float screenAspect;
		[SerializeField]
		private float aspect;

		[SerializeField]
		private float minAspect;

		[SerializeField]
		private float maxAspect;

		[SerializeField]
		private float minCorrection;

		[SerializeField]
		private float maxCorrection;
		#endregion

		#region Methods
		private void Start() {
			Instance = this;
		}

		private void Awake() {
			this.ApplyAspectCorrection();
		}

		public void ApplyAspectCorrection() {
            // screenAspect keeps the raw ratio, while aspect is then clamped in place.
            this.screenAspect = this.aspect = ScreenUtils.GetScreenWidth(ScreenType.TV) / ScreenUtils.GetScreenHeight(ScreenType.TV);

			if (this.aspect < this.minAspect) {
				this.aspect = this.minAspect;
			}

			if (this.aspect > this.maxAspect) {
				this.aspect = this.maxAspect;
			}

			// Example: with minAspect 1.25, maxAspect 2 and a 16:9 screen (about 1.78), the Lerp
			// weight is (1.78 - 1.25) / 2, about 0.26.
			float deltaValue = (this.aspect - this.minAspect) / this.maxAspect;

			Vector3 tmpPosition = this.transform.localPosition;
			tmpPosition.z = Mathf.Lerp(this.minCorrection, this.maxCorrection, deltaValue);
			this.transform.localPosition = tmpPosition;
		}

		private void OnGUI() {
			this.ApplyAspectCorrection();

			if (Application.isPlaying) {
				this.enabled = false;
			}
		}

		protected void OnDestroy() {
			Instance = null;
		}
		#endregion
	}
}
