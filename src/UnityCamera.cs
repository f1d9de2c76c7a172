/*
 * Positions a perspective camera that follows a 2D game position from below and in front, looking
 * up toward it, and sizes the orthographic overlay camera used for the UI. Init must run before
 * UpdateCamera or ReInit: it caches the camera and ScreenOverlay component and derives the field
 * of view and ui_ratio from the screen aspect ratio, which SetOrthoSize then reads.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Ralvelia;
using Camera = UnityEngine.Camera;

public class UnityCamera : MonoBehaviour
{
	public static int ortho_size = 0;
	public static float ui_ratio = 0;

	public Camera overlay_camera;
	public Camera the_camera;
	public Vector3 cam_position;
	public Vector3 cam_focus;
	public Quaternion cam_rotation;
	const float CAM_CENTER_X = 0f;
	const float CAM_CENTER_Y = 0f;
	const float CAM_CENTER_Z = -190f;
	const float CAM_SMOOTHING_IN = 0.1f;
	const float CAM_SMOOTHING_OUT = 0.9f;
	public float camera_menu_game = 0f;
	public float overlay_brightness = 1f;

	public ScreenOverlay screen_overlay_script;

	public float camera_dist_mod = 1f;

	public const float DEFAULT_RATIO = 16f/9f;
	public float  default_fov;

	/// <summary>
	/// Looks up the overlay camera by scene name rather than using the overlay_camera field. At
	/// 16:9 ui_ratio is 1, giving 384 (404 on TV); at 4:3 it is 1.333, giving 512.
	/// </summary>
	public static void SetOrthoSize()
	{
		Camera ovr_cam = GameObject.Find("Overlay Camera").GetComponent<Camera>();
			if (GameServices.OnTV())
			{
				// Android TV
				ortho_size = (int)(404f*ui_ratio);
			}
			else
			{
				ortho_size = (int)(384f*ui_ratio);
			}
		ovr_cam.orthographicSize = ortho_size;

		Debug.Log("Set ortho camera size to: "+ortho_size);
	}

	public void Init ( float ratio, Camera ovrly )
	{
		the_camera = GetComponent<Camera>();
		screen_overlay_script = GetComponent<ScreenOverlay>();
			ui_ratio = (DEFAULT_RATIO/ratio);
			// The fourth root softens the change: at 4:3 the factor is about 1.075, giving roughly
			// 64.5 degrees.
			default_fov = 60f*Mathf.Sqrt(Mathf.Sqrt(DEFAULT_RATIO/ratio));
		the_camera.fieldOfView = default_fov;
		overlay_camera = ovrly;
		SetOrthoSize();
		cam_position = the_camera.transform.position;
		cam_rotation = the_camera.transform.rotation;
	}

	public void ReInit ( float ratio )
	{
		default_fov = 60f*Mathf.Sqrt(Mathf.Sqrt(DEFAULT_RATIO/ratio));
		the_camera.fieldOfView = default_fov;
		// Same ratio as Init sets, and the ortho size follows it.
		ui_ratio = (DEFAULT_RATIO/ratio);
		SetOrthoSize();
	}

	public void SetOverlayBrightness ( float ob )
	{
		overlay_brightness = ob;
		screen_overlay_script.intensity = overlay_brightness;
	}

	public void UpdateCamera (Vector2 position, float zoom)
	{
		cam_focus.x = position.x;
		// Game y is negated into world y. The focus sits 8 units below the target and the camera
		// 32 below, so the camera tilts upward.
		cam_focus.y = -position.y - 8;
		
		cam_position.x = position.x;
		cam_position.y = -position.y - 32;

		cam_focus.z = 0f;
		cam_position.z = CAM_CENTER_Z*camera_dist_mod;

		Vector3 dir = cam_focus - cam_position;

		cam_rotation = Quaternion.LookRotation(dir);

		the_camera.transform.position = cam_position;
		the_camera.transform.rotation = cam_rotation;

		// zoom multiplies the base field of view, so values above 1 widen the view.
		this.the_camera.fieldOfView = default_fov*zoom;
	}
}
