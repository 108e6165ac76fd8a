/*
 * Animates a Shape's arc like a mouth. It moves startAngle back and forth between 0 and degrees
 * and keeps endAngle mirrored at 360 minus startAngle.
 */
using UnityEngine;

namespace Shapes2D {
	public class PacMan : MonoBehaviour {
		
		public float degrees = 20f;
		public float speed = 45f;

		private Shape shape;
		private bool dir;

		void Awake () {
			shape = GetComponent<Shape>();
		}
		
		void Update () {
			float delta = Time.deltaTime * speed * (dir ? 1 : -1);

			shape.settings.startAngle = Mathf.Clamp(shape.settings.startAngle + delta, 0, degrees);
			shape.settings.endAngle = 360 - shape.settings.startAngle;
			
			// The clamp lands the angle exactly on 0 or degrees, so these checks fire and flip the
			// direction. At the defaults, one sweep takes 20/45 ≈ 0.44 s.
			if (shape.settings.startAngle >= degrees || shape.settings.startAngle == 0) {
				dir = !dir;
			}
		}
	}
}
