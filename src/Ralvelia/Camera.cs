using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
	/// <summary>
	/// The game's view of the room: follows the player inside the room's border (or the centre in
	/// the menus), eases its scale, shakes by type and amount, and hands the result each frame to
	/// the 3D camera (position and zoom) and to the audio layer (listener position for panning).
	/// </summary>
	public class Camera
	{
		public RGame game;

		public Vector2 center;
		/// <summary>
		/// Half-size of the window kept inside min..max; the followed point is clamped to
		/// min + border .. max - border.
		/// </summary>
		public Vector2 border;
		public Vector2 min;
		public Vector2 max;
		public Vector2 offset;

		/// <summary>
		/// The eased point the camera looks at, before shake.
		/// </summary>
		public Vector2 focus;
		/// <summary>
		/// focus plus shake, as handed to the 3D camera.
		/// </summary>
		public Vector2 position;

		/// <summary>
		/// Smaller is further out: the 3D camera's field of view is multiplied by 1 / scale.
		/// </summary>
		public float scale = 1f;
		public float last_scale = 1f;
		public float default_scale = 1f;
		/// <summary>
		/// Set by the menus each frame: look at the centre from the zoomed-out scale.
		/// </summary>
		public bool zoom_out = false;

		public const float ZOOM_OUT_SCALE = 0.7f;
		public const float FOLLOW_EASE = 0.2f;
		public const float SCALE_EASE = 0.03f;
		/// <summary>
		/// The warp's camera_offset slides away over half a second.
		/// </summary>
		public const float OFFSET_FADE_SPEED = 2f;
		public const float MAX_SHAKE = 12f;

		/// <summary>
		/// Per CameraShakeType: world units of shake per 1.0 of amount, and the share of the amount
		/// lost per second (so a shake fades out over about 1 / decay seconds).
		/// SONIC_BOOM punches the zoom instead of the position, so its strength is a scale change.
		/// </summary>
		public float[] shake_strength = new float[(int)CameraShakeType.NUM_CAMERA_SHAKE_TYPES];
		public float[] shake_decay = new float[(int)CameraShakeType.NUM_CAMERA_SHAKE_TYPES];
		public float[] shake_amount = new float[(int)CameraShakeType.NUM_CAMERA_SHAKE_TYPES];
		public Vector2 shake_offset = Vector2.zero;
		public float shake_zoom = 0f;

		public Camera(RGame g)
		{
			game = g;

			SetShakeType(CameraShakeType.PLAYER_HIT, 6f, 4f);
			SetShakeType(CameraShakeType.PLAYER_DIE, 10f, 2f);
			SetShakeType(CameraShakeType.BLOCK_DIE, 4f, 5f);
			SetShakeType(CameraShakeType.DASH, 3f, 3f);
			SetShakeType(CameraShakeType.SONIC_BOOM, 0.25f, 4f);
			SetShakeType(CameraShakeType.ENEMY_DIE, 8f, 6f);
			SetShakeType(CameraShakeType.BOSS_DIE, 10f, 1.5f);
			SetShakeType(CameraShakeType.EXPLODE_BOMB, 6f, 3f);
		}

		void SetShakeType(CameraShakeType t, float strength, float decay)
		{
			shake_strength[(int)t] = strength;
			shake_decay[(int)t] = decay;
		}

		public void InitializeCamera(Vector2 c, Vector2 b, Vector2 mn, Vector2 mx, Vector2 off, float s)
		{
			center = c;
			border = b;
			min = mn;
			max = mx;
			offset = off;
			scale = s;
			last_scale = s;
			default_scale = s;
			focus = center + offset;
			position = focus;
		}

		/// <summary>
		/// The point to follow: the centre when zoomed out, otherwise the player (plus what is left
		/// of a warp's jump) clamped inside the border.
		/// </summary>
		Vector2 FocusTarget()
		{
			if (zoom_out)
			{
				return center + offset;
			}

			Vector2 t = game.player.position + game.camera_offset * game.camera_offset_fade;
			t.x = Mathf.Clamp(t.x, min.x + border.x, max.x - border.x);
			t.y = Mathf.Clamp(t.y, min.y + border.y, max.y - border.y);
			return t + offset;
		}

		public void Update()
		{
			// A warp leaves the camera on the old spot and the offset slides it over to the new one.
			game.camera_offset_fade = Mathf.Max(0f, game.camera_offset_fade - RGame.FRAMETIME_ACTUAL * OFFSET_FADE_SPEED);

			Vector2 target = FocusTarget();
			focus += (target - focus) * Mathf.Min(1f, FOLLOW_EASE * RGame.FRAMETIME_RATIO);

			// The end of a wave drives scale itself (sub_state 3); otherwise it eases to its goal.
			if (zoom_out || game.sub_state != 3)
			{
				float goal = zoom_out ? ZOOM_OUT_SCALE : default_scale;
				scale += (goal - scale) * Mathf.Min(1f, SCALE_EASE * RGame.FRAMETIME_RATIO);
			}

			UpdateShake();

			position = focus + shake_offset;
			float zoom = 1f / Mathf.Max(0.1f, scale + shake_zoom);

			game.game_manager.camera_script.UpdateCamera(position, zoom);
			game.audio.UpdateCamera(focus);
		}

		void UpdateShake()
		{
			float total = 0f;
			for (int t = 0; t < (int)CameraShakeType.NUM_CAMERA_SHAKE_TYPES; t++)
			{
				shake_amount[t] *= Mathf.Max(0f, 1f - shake_decay[t] * RGame.FRAMETIME_ACTUAL);
				if (shake_amount[t] < 0.001f)
				{
					shake_amount[t] = 0f;
				}
				if (t != (int)CameraShakeType.SONIC_BOOM)
				{
					total += shake_amount[t] * shake_strength[t];
				}
			}
			total = Mathf.Min(MAX_SHAKE, total);

			if (total > 0f)
			{
				shake_offset.x = UnityEngine.Random.Range(-1f, 1f) * total;
				shake_offset.y = UnityEngine.Random.Range(-1f, 1f) * total;
			}
			else
			{
				shake_offset = Vector2.zero;
			}

			// The sonic boom pulls the view in and lets it spring back out as it decays.
			shake_zoom = shake_amount[(int)CameraShakeType.SONIC_BOOM] * shake_strength[(int)CameraShakeType.SONIC_BOOM];
		}

		/// <summary>
		/// Snaps the view back onto the centre and stops any shake.
		/// </summary>
		public void ResetFocus()
		{
			focus = center + offset;
			position = focus;
			StopShakes();
		}

		/// <summary>
		/// Snaps the view straight onto what it follows, without easing there.
		/// </summary>
		public void QuickFocus()
		{
			focus = FocusTarget();
			position = focus;
		}

		public void SetLastScale()
		{
			last_scale = scale;
		}

		void StopShakes()
		{
			for (int t = 0; t < (int)CameraShakeType.NUM_CAMERA_SHAKE_TYPES; t++)
			{
				shake_amount[t] = 0f;
			}
			shake_offset = Vector2.zero;
			shake_zoom = 0f;
		}

		/// <summary>
		/// Starts a shake of the given type. A shake already running of that type keeps the
		/// stronger of the two, or with add the amounts stack.
		/// </summary>
		public void PlayShake(CameraShakeType t, float amount, bool add = false)
		{
			if (add)
			{
				shake_amount[(int)t] += amount;
			}
			else
			{
				shake_amount[(int)t] = Mathf.Max(shake_amount[(int)t], amount);
			}
		}

		public void SetBGColor(Color c)
		{
			game.game_manager.camera_script.the_camera.backgroundColor = c;
		}

		public void SetOverlayBrightness(float ob)
		{
			game.game_manager.camera_script.SetOverlayBrightness(ob);
		}
	}
}
