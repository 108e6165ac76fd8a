/*
 * Pans the main camera when the mouse is dragged and toggles zoom on a double click. Drag state is
 * kept in fields from the press frame until release.
 */
using UnityEngine;

namespace Shapes2D {
	public class DragCamera : MonoBehaviour {
		
		private Vector3 anchor;
		private Vector3 origin;
		private bool dragging;
		private bool zoomed;

		private float lastClick;
		
		void LateUpdate () {
			if (Input.GetMouseButtonDown(0)) {
				float timeSinceLastClick = Time.time - lastClick;
				
				// Two presses within 0.3 s count as a double click and switch the orthographic
				// size between 1 (zoomed) and 7.35.
				if (timeSinceLastClick < 0.3f) {
					zoomed = !zoomed;
					
					if (zoomed) {
						Camera.main.orthographicSize = 1;
					} else {
						Camera.main.orthographicSize = 7.35f;
					}
				}
				
				lastClick = Time.time;
				
				dragging = true;			
				anchor = Input.mousePosition;
				origin = Camera.main.transform.position;
			}

			if (Input.GetMouseButtonUp(0)) {
				dragging = false;
			}

			if (dragging) {
				// Adds half the screen to the mouse offset since the press and converts it to
				// world space. Removing the camera's x and y leaves the world-space drag offset,
				// and subtracting that from the press-time position makes the scene follow the
				// cursor.
				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition - anchor - new Vector3(-Screen.width/2, -Screen.height/2, Camera.main.transform.position.z)) - new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
				
				Camera.main.transform.position = origin - pos;
			}
		}
	}
}
