/*
 * Keeps this object circling Target at about Radius. Awake snaps it to that distance along its
 * current direction. Each frame it turns about Axis by RotationSpeed degrees per second, then
 * eases toward Radius.
 */
using UnityEngine;

namespace PortPS3
{
	public class OrbitTarget : MonoBehaviour
	{
		public Transform Target;

		public Vector3 Axis = Vector3.up;
		public float Radius = 2.0f;
		public float RadiusSpeed = 0.5f;
		public float RotationSpeed = 45.0f;

		void Awake()
		{
			transform.position = (transform.position - Target.position).normalized * Radius + Target.position;
		}

		void Update()
		{
			transform.RotateAround(Target.position, Axis, RotationSpeed * Time.deltaTime);

			Vector3 desiredPosition = (transform.position - Target.position).normalized * Radius + Target.position;
			// For example, starting 3 units out with Radius 2 and RadiusSpeed 0.5, it takes two
			// seconds to reach the circle.
			transform.position = Vector3.MoveTowards(transform.position, desiredPosition, RadiusSpeed * Time.deltaTime);
		}
	}
}
