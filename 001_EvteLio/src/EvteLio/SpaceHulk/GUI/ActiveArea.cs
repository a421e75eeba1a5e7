/*
 * Exposes an inspector-set rectangle read-only and draws it as a gizmo while the object is
 * selected.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
	public class ActiveArea : MonoBehaviour {

		[SerializeField]
		private UIPanel panel;

		[SerializeField]
		private Rect _area = new Rect(0, 0, 100, 100);
		
		public Rect Area {
			get { return _area; }
		}
		
		void OnDrawGizmosSelected() {
			// Offsets and sizes are multiplied by lossyScale so the box follows hierarchy scaling.
			Gizmos.DrawWireCube(
				transform.position + 
					new Vector3(_area.xMin*transform.lossyScale.x, _area.yMin*transform.lossyScale.y, 0),
					new Vector3(_area.width*transform.lossyScale.x, _area.height*transform.lossyScale.y, 0.001f));
		}
	}
}
