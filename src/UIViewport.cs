/*
 * Each frame, fits this camera's viewport to the screen area between two world markers seen
 * through the source camera. Orthographic size scales with that area's height.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// On a 1000x800 screen, tl at (100,500) and br at (300,200) give rect
			// (0.1,0.25,0.2,0.375).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			
			float size = fullSize * rect.height;
			
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size)	mCam.orthographicSize = size;
		}
	}
}
