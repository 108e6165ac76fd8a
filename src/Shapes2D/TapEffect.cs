/*
 * Each frame it grows the object, fades and thins its shape's outline, and after length seconds
 * hides the object and destroys it one second later.
 */
using UnityEngine;

namespace Shapes2D {
	public class TapEffect : MonoBehaviour {
		
		public float speed = 1f;
		public float length = 1.5f;

		private float timer;
		
		private Shape shape;
		
		void Start () {
			shape = GetComponent<Shape>();
		}

		void Update () {
			transform.localScale += new Vector3(speed * Time.deltaTime, speed * Time.deltaTime);

			Color outColor = shape.settings.outlineColor;
			
			// Alpha falls linearly from 1 to 0 over length. At the default 1.5 s, a timer of 0.75
			// gives 0.5.
			outColor.a = 1 - timer / length;

			shape.settings.outlineColor = outColor;
			shape.settings.outlineSize -= Time.deltaTime;

			timer += Time.deltaTime;
			
			// Cleanup
			if (timer > length) {
				// Deactivating stops Update at once, so this branch doesn't run again while
				// Destroy waits its one second.
				this.gameObject.SetActive(false);
				Destroy(gameObject, 1);
			}
		}
	}
}
