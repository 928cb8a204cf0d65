/*
 * Fits a centred 16:9 viewport into the window at start-up, adding bars top and bottom or at the
 * sides.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {
	
	void Start () {
		float targetaspect = 16.0f / 9.0f;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowaspect / targetaspect;
		
		Camera camera = GetComponent<Camera>();
		
		// A 4:3 window gives scaleheight 0.75, so the viewport is 0.75 high and starts at y 0.125.
		if (scaleheight < 1.0f) {
		       Rect rect = camera.rect;
		 
		       rect.width = 1.0f;
		       rect.height = scaleheight;
		       rect.x = 0;
		       rect.y = (1.0f - scaleheight) / 2.0f;
		 
		       camera.rect = rect;
		   }
		else // add pillarbox
		{
		    float scalewidth = 1.0f / scaleheight;
		 
		    Rect rect = camera.rect;
		 
		    rect.width = scalewidth;
		    rect.height = 1.0f;
		    rect.x = (1.0f - scalewidth) / 2.0f;
		    rect.y = 0;
		 
		    camera.rect = rect;
		}
	}
	
 
}
