/*
 * Keeps the gamepad and keyboard bindings for six logical inputs, answers in-game queries on them,
 * draws the menu that edits them, and saves and loads them to a text file. The constructor runs
 * InitControls. It sets defaults, lets the save file override them, then recomputes
 * phantom_trigger and the cached InputControl objects from the loaded types. Queries such as
 * JustPressed and AnalogValue read c_input_control, so any change to input_type must be followed
 * by UpdateCachedInputControls, as SetAxis and SetButton do. The menu hit-tests each item while
 * drawing it, so drawing and selection happen in one pass.
 */
using UnityEngine;
using System.IO;
using System;
using System.Linq;
using InControl;

namespace Ralvelia
{
	public class Controls
	{
		//special GUI stuff
		public int box_texture;
		/// <summary>
		/// Set by SetControlConfigUI. A selected item swaps in the text colours for its border and
		/// fill, and draws its own text in background colours.
		/// </summary>
		public Color C_bg0, C_bg1, C_bg2, C_text1, C_text2;
		public Vector2 screen_center, screen_half;
		public float text_size;

		public float alpha;

		/// <summary>
		/// Chooses the screen DrawControlConfig draws: 1 is the axis-capture prompt, 2 the
		/// button-capture prompt, and any other value the main binding list. SetControlConfigUI
		/// sets it back to 0.
		/// </summary>
		public int select_state;

		/// <summary>
		/// Added to each half-extent in TestMouseInRect, so an item with half-width 200 accepts
		/// touches across 410 units.
		/// </summary>
		public const float TOUCH_BUFFER = 5;
		public const float STRING_OFFSET = 0.3f;
		/// <summary>
		/// Stick threshold for menu navigation. Up and down fire only on the frame the stick
		/// crosses it.
		/// </summary>
		public const float MENU_TOL = 0.5f;
		public InputDevice input_device;

		//keyboard capture
		public KeyCode captured_input;


		//input type data
		public InputControlType[] input_type = new InputControlType[(int)CCInput.NUM];
		/// <summary>
		/// The initializer length must equal CCInput.NUM, so six entries here means six logical
		/// inputs.
		/// </summary>
		public bool[] input_invert = new bool[(int)CCInput.NUM]{ false, false, false, false, false, false };

		//phantom trigger
		public bool phantom_trigger = true;

		//keyboard data
		public KeyCode[] input_kb = new KeyCode[(int)CCInput.NUM];
		public KeyCode[] input_kb_alt = new KeyCode[(int)CCInput.NUM];
		/// <summary>
		/// Static, so every Controls instance shares it. Entry i is the control for input_type[i]
		/// on the device that was active at the last UpdateCachedInputControls.
		/// </summary>
		static InputControl[] c_input_control = new InputControl[(int)CCInput.NUM];

		public static readonly string controls_filename = Application.persistentDataPath + "/ControlsData.txt";
		/// <summary>
		/// Written as the first line of the save file. LoadControlData ignores any file whose first
		/// line differs.
		/// </summary>
		public static string CONTROLS_KEY = "RGCD";

		public RGame game;

		public Controls(RGame g)
		{
			game = g;
			InitControls();
		}

		public void SetControlConfigUI (Color bg0, Color bg1, Color bg2, Color tx1, Color tx2, float tx_sz, Vector2 s_cntr, Vector2 s_half,
			int box_tex)
		{
			C_bg0 = bg0;
			C_bg1 = bg1;
			C_bg2 = bg2;
			C_text1 = tx1;
			C_text2 = tx2;
			text_size = tx_sz;
			screen_center = s_cntr;
			screen_half = s_half;
			box_texture = box_tex;

			select_state = 0;
		}

		/// <summary>
		/// Stores the alpha that the DrawString helpers apply to every text colour.
		/// </summary>
		public void DrawControlConfig(float a)
		{
			alpha = a;

			//Draw the menu

			game.DrawQuadUIInner(screen_center, screen_half.x * 1.2f, screen_half.y * 1.2f, C_bg1, alpha * 0.98f, box_texture, 0.9f);
			game.DrawQuadUIInner(screen_center, screen_half.x * 1.2f, 0.5f * 600, C_bg0, alpha * 0.98f, box_texture, 0.9f);
			game.DrawQuadUIInner(screen_center - Vector2.up * (0.5f * 600), screen_half.x * 1.2f, 1, C_bg2, alpha, box_texture, 1);
			game.DrawQuadUIInner(screen_center + Vector2.up * (0.5f * 600), screen_half.x * 1.2f, 1, C_bg2, alpha, box_texture, 1);

			// Rows are spaced in steps of an eighth of the half-height. bp starts 0.75
			// half-heights from centre and moves by +y for each row.
			float lt_y = screen_half.y * 0.125f;
			Vector2 bp = screen_center - Vector2.up * (screen_half.y * 0.75f);

			switch (select_state)
			{
				default:
					DrawString("GAMEPAD CONFIGURATION", bp, C_bg2);

					float xc = 240f;

					bp.y += lt_y * 2;
					// The last argument is both the selection id and the input_type index. Ids 0–5
					// are bindings, axis items also register 100+idx for their invert rows, and 8,
					// 9 and 10 are plain buttons with no binding.
					SelectAndDrawAxisItem(bp - Vector2.right * xc, "MOVE LEFT/RIGHT", 0);
					SelectAndDrawAxisItem(bp + Vector2.right * xc, "FIRE LEFT/RIGHT", 2);

					bp.y += lt_y * 2.75f;
					SelectAndDrawAxisItem(bp - Vector2.right * xc, "MOVE UP/DOWN", 1);
					SelectAndDrawAxisItem(bp + Vector2.right * xc, "FIRE UP/DOWN", 3);

					bp.y += lt_y * 2.75f;
					SelectAndDrawButtonItem(bp - Vector2.right * xc, "USE ABILITY", 4);
					SelectAndDrawButtonItem(bp + Vector2.right * xc, "USE ABILITY (ALT)", 5);

					bp.y = screen_center.y + screen_half.y * 0.65f;
					SelectAndDrawPlainItem(bp - Vector2.right * xc, "RESET", 8);
					SelectAndDrawPlainItem(bp + Vector2.right * xc, "DONE", 9);

					break;

				case 1:
					DrawString("MOVE AN AXIS TO USE", screen_center, C_text1);
					bp = screen_center;
					bp.y = screen_center.y + screen_half.y * 0.65f;
					SelectAndDrawPlainItem(bp, "CANCEL", 10);
					break;

				case 2:
					DrawString("PUSH A BUTTON TO USE", screen_center, C_text1);
					bp = screen_center;
					bp.y = screen_center.y + screen_half.y * 0.65f;
					SelectAndDrawPlainItem(bp, "CANCEL", 10);
					break;
			}
		}

		/// <summary>
		/// Draws two rows. The binding row sits at pos, and the invert toggle sits 45 units further
		/// in y under selection id 100+idx (idx 2 gives 102).
		/// </summary>
		public void SelectAndDrawAxisItem(Vector2 pos, string s, int idx)
		{
			TestMouseInRect(pos, 200, 25, idx);

			bool ts = false;
			if (game.menu_selection == idx) {ts = true;}

			//Draw the item
			game.DrawQuadUIInner(pos, 203, 28, ts ? C_text2 : C_bg2, alpha, box_texture, 0.9f);
			game.DrawQuadUIInner(pos, 200, 25, ts ? C_text1 : C_bg1, alpha, box_texture, 0.9f);
			DrawStringLeft(s, pos - Vector2.right * 180, ts ? C_bg1 : C_text1);
			DrawStringRight("[" + input_type[idx].ToString() + "]", pos + Vector2.right * 180, ts ? C_bg2 : C_text2);

			pos.y += 45;
			TestMouseInRect(pos, 200, 15, 100 + idx);

			ts = false;
			if (game.menu_selection == 100 + idx) {ts = true;}

			//Draw the item
			game.DrawQuadUIInner(pos, 203, 18, ts ? C_text2 : C_bg2, alpha, box_texture, 0.9f);
			game.DrawQuadUIInner(pos, 200, 15, ts ? C_text1 : C_bg1, alpha, box_texture, 0.9f);
			DrawStringLeft("INVERT AXIS", pos - Vector2.right * 180, ts ? C_bg1 : C_text1);
			DrawStringRight(input_invert[idx] ? "On" : "Off", pos + Vector2.right * 180, ts ? C_bg2 : C_text2);

		}

		public void SelectAndDrawButtonItem(Vector2 pos, string s, int idx)
		{
			TestMouseInRect(pos, 200, 25, idx);

			bool ts = false;
			if (game.menu_selection == idx) {ts = true;}

			//Draw the item
			game.DrawQuadUIInner(pos, 203, 28, ts ? C_text2 : C_bg2, alpha, box_texture, 0.9f);
			game.DrawQuadUIInner(pos, 200, 25, ts ? C_text1 : C_bg1, alpha, box_texture, 0.9f);
			DrawStringLeft(s, pos - Vector2.right * 180, ts ? C_bg1 : C_text1);
			DrawStringRight("[" + input_type[idx].ToString() + "]", pos + Vector2.right * 180, ts ? C_bg2 : C_text2);
		}

		public void SelectAndDrawPlainItem(Vector2 pos, string s, int idx)
		{
			TestMouseInRect(pos, 200, 25, idx);

			bool ts = false;
			if (game.menu_selection == idx) {ts = true;}

			//Draw the item
			game.DrawQuadUIInner(pos, 103, 28, ts ? C_text2 : C_bg2, alpha, box_texture, 0.9f);
			game.DrawQuadUIInner(pos, 100, 25, ts ? C_text1 : C_bg1, alpha, box_texture, 0.9f);
			DrawString(s, pos, ts ? C_bg1 : C_text1);
		}

		/// <summary>
		/// Registers the item with the game's selection list every frame, then checks the first
		/// touch position. Overlapping items let the later call win mouse_menu_selection.
		/// </summary>
		public void TestMouseInRect(Vector2 pos, float x, float y, int selection)
		{
			game.AddToSelectionList(pos, selection);

			x += TOUCH_BUFFER;
			y += TOUCH_BUFFER;
			// Rect takes a corner and a full size. For pos (500,300) with x=200 and y=25, the
			// padded extents 205 and 30 give x 295..705 and y 270..330.
			Rect r = new Rect(pos.x - x, pos.y - y, x * 2, y * 2);
			if (r.Contains(game.input.unity_touch_pos[0]))
			{
				game.mouse_menu_selection = selection;
			}
		}

		public void DrawString(string s, Vector2 pos, Color c)
		{
			c.a = alpha;
			// All three string helpers shift text by 0.3 text sizes in y and force the colour's
			// alpha to the menu alpha.
			pos.y += STRING_OFFSET * text_size;
			game.DrawStringAlignCenter(s, pos, text_size, c);
		}

		public void DrawStringLeft(string s, Vector2 pos, Color c)
		{
			c.a = alpha;
			pos.y += STRING_OFFSET * text_size;
			game.DrawStringAlignLeft(s, pos, text_size, c);
		}

		public void DrawStringRight(string s, Vector2 pos, Color c)
		{
			c.a = alpha;
			pos.y += STRING_OFFSET * text_size;
			game.DrawStringAlignRight(s, pos, text_size, c);
		}

		public bool MenuUp () 
		{
			// An edge check. LastValue must still be on the near side of the threshold, so holding
			// the stick does not repeat.
			if (input_device.LeftStickY.LastValue > -MENU_TOL && input_device.LeftStickY.Value < -MENU_TOL) return true;
			if (input_device.DPadUp.WasPressed) return true;

			if (Input.GetKeyDown(KeyCode.UpArrow)) return true;
			return false;
		}
		
		public bool MenuDown () 
		{
			if (input_device.LeftStickY.LastValue < MENU_TOL && input_device.LeftStickY.Value > MENU_TOL) return true;
			if (input_device.DPadDown.WasPressed) return true;
			
			if (Input.GetKeyDown(KeyCode.DownArrow)) return true;
			return false;
		}
		
		public bool MenuLeft () 
		{
			// Unlike up and down, both values must be past the threshold, so this is true on every
			// frame the stick is held left. RInput counts those frames, and the menu moves only on
			// the first.
			if (input_device.LeftStickX.LastValue < -MENU_TOL && input_device.LeftStickX.Value < -MENU_TOL) return true;
			if (input_device.DPadLeft.WasPressed) return true;
			
			if (Input.GetKeyDown(KeyCode.LeftArrow)) return true;
			return false;
		}
		
		public bool MenuRight () 
		{
			// Mirror of MenuLeft: true on every frame the stick is held right.
			if (input_device.LeftStickX.LastValue > MENU_TOL && input_device.LeftStickX.Value > MENU_TOL) return true;
			if (input_device.DPadRight.WasPressed) return true;
			
			if (Input.GetKeyDown(KeyCode.RightArrow)) return true;
			return false;
		}

		//////////
		// Controls

		public void InitControls()
		{
			input_device = InputManager.ActiveDevice;

			// Defaults come first, so a missing or rejected file leaves them in place. A file that
			// fails partway keeps the entries read before the failure and the defaults for the
			// rest.
			ResetControls();
			ResetControlsKB();
			LoadControlData();
			UpdatePhantomTrigger();
			UpdateCachedInputControls();
		}

		public void ResetControls()
		{
			input_type[0] = InputControlType.LeftStickX;
			input_type[1] = InputControlType.LeftStickY;
			input_type[2] = InputControlType.RightStickX;
			input_type[3] = InputControlType.RightStickY;
			input_invert[0] = false;
			input_invert[1] = false;
			input_invert[2] = false;
			input_invert[3] = false;
			// Both ability inputs default to bumpers, which leaves phantom_trigger on.
			input_type[4] = InputControlType.RightBumper;
			input_type[5] = InputControlType.LeftBumper;
		}

		public void ResetControlsKB()
		{
			// input_kb drives the positive direction in AnalogValue (+1) and input_kb_alt the
			// negative (−1), so D is +1 and A is −1 for input 0. Inputs 4 and 5 get no alt key
			// here.
			input_kb[0] = KeyCode.D;
			input_kb_alt[0] = KeyCode.A;
			input_kb[1] = KeyCode.S;
			input_kb_alt[1] = KeyCode.W;
			input_kb[2] = KeyCode.RightArrow;
			input_kb_alt[2] = KeyCode.LeftArrow;
			input_kb[3] = KeyCode.DownArrow;
			input_kb_alt[3] = KeyCode.UpArrow;
			input_kb[4] = KeyCode.LeftShift;
			input_kb[5] = KeyCode.Space;
		}

		/// <summary>
		/// phantom_trigger stays true only if no input is bound to either trigger. While it is
		/// true, IsPressedPhantom also counts a trigger as its bumper.
		/// </summary>
		public void UpdatePhantomTrigger()
		{
			phantom_trigger = true;
			for (int i = 0; i < (int)CCInput.NUM; ++i)
			{
				if (input_type[i] == InputControlType.LeftTrigger || input_type[i] == InputControlType.RightTrigger)
				{
					phantom_trigger = false;
				}
			}
		}

		/// <summary>
		/// Clears invert for the new axis and recaches, so AnalogValue reads the new control from
		/// the next call.
		/// </summary>
		public void SetAxis(int idx, InputControlType ict)
		{
			input_type[idx] = ict;
			input_invert[idx] = false;
			UpdateCachedInputControls();
		}

		public void SetButton(int idx, InputControlType ict)
		{
			input_type[idx] = ict;
			UpdateCachedInputControls();
			UpdatePhantomTrigger();
		}

		/// <summary>
		/// Keys are read directly through Input, so no cache refresh is involved.
		/// </summary>
		public void SetKBButton(int idx, KeyCode kc)
		{
			Debug.Log("Setting KB control " + idx.ToString() + " to " + kc.ToString());
			input_kb[idx] = kc;
			UpdatePhantomTrigger();
		}

		public void SetKBAltButton(int idx, KeyCode kc)
		{
			Debug.Log("Setting alt KB control " + idx.ToString() + " to " + kc.ToString());
			input_kb_alt[idx] = kc;
			UpdatePhantomTrigger();
		}

		/// <summary>
		/// Holding Escape returns false so it is never captured. Otherwise the lowest KeyCode from
		/// Backspace to LeftAlt that went down this frame is stored in captured_input.
		/// </summary>
		public bool DetectKBType()
		{
			if (Input.GetKey(KeyCode.Escape))
				return false;

			for (int i = (int)KeyCode.Backspace; i <= (int)KeyCode.LeftAlt; ++i)
			{
				if (Input.GetKeyDown((KeyCode)i))
				{
					captured_input = (KeyCode)i;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Scans control types 0–73 and returns the first whose value rose past 0.75 this frame.
		/// Count means nothing was detected, and the query methods treat Count as unbound.
		/// </summary>
		public InputControlType DetectButtonType()
		{
			//test all the buttons
			for (int i = 0; i < 74; ++i)
			{
				InputControl control = input_device.GetControl((InputControlType)i);
				
				// Button just pressed.
				if (control.Value > 0.75f && control.LastValue < 0.75f)
				{
					return (InputControlType)i;
				}
			}
			return InputControlType.Count;
		}
		
		public InputControlType DetectAxisType()
		{
			for (int i = 0; i < 74; ++i)
			{
				InputControl control = input_device.GetControl((InputControlType)i);
				
				// By operator precedence, the IsButton test guards only the positive crossing. A
				// fall past −0.75 is accepted from any control.
				if ((!control.IsButton && control.Value > 0.75f && control.LastValue < 0.75f) || (control.Value < -0.75f && control.LastValue > -0.75f))
				{
					return (InputControlType)i;
				}
			}
			return InputControlType.Count;
		}

		/// <summary>
		/// Re-reads ActiveDevice, so the cache follows whichever device is currently active.
		/// </summary>
		public void UpdateCachedInputControls()
		{
			input_device = InputManager.ActiveDevice;
			for (int i = 0; i < (int)CCInput.NUM; ++i)
			{
				c_input_control[i] = input_device.GetControl(input_type[i]);
			}
		}

		/// <summary>
		/// Checks the gamepad edge first, then the primary key. The alt key is not consulted.
		/// </summary>
		public bool JustPressed(CCInput cc_type)
		{
			//Test the input control first
			if (input_type[(int)cc_type] != InputControlType.Count)
			{
				if (c_input_control[(int)cc_type].WasPressed)
					return true;
			}

			//Test the keyboard thing
			if (input_kb[(int)cc_type] != KeyCode.None)
			{
				if (Input.GetKeyDown(input_kb[(int)cc_type]))
					return true;
			}
			return false;
		}

		public bool IsPressed(CCInput cc_type)
		{
			//Test the input control first
			if (input_type[(int)cc_type] != InputControlType.Count)
			{
				if (c_input_control[(int)cc_type].IsPressed)
					return true;
			}
			
			//Test the keyboard thing
			if (input_kb[(int)cc_type] != KeyCode.None)
			{
				if (Input.GetKey(input_kb[(int)cc_type]))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks the keyboard first. A bumper binding with phantom_trigger on is pressed when
		/// either the bumper or the trigger on the same side is held.
		/// </summary>
		public bool IsPressedPhantom(CCInput cc_type)
		{
			//Test the keyboard thing
			if (input_kb[(int)cc_type] != KeyCode.None)
			{
				if (Input.GetKey(input_kb[(int)cc_type]))
					return true;
			}

			//Test the input control first
			if (input_type[(int)cc_type] == InputControlType.RightBumper && phantom_trigger)
			{
				if (c_input_control[(int)cc_type].IsPressed || input_device.GetControl(InputControlType.RightTrigger).IsPressed)
					return true;
			}
			else if (input_type[(int)cc_type] == InputControlType.LeftBumper && phantom_trigger)
			{
				if (c_input_control[(int)cc_type].IsPressed || input_device.GetControl(InputControlType.LeftTrigger).IsPressed)
					return true;
			}
			else if (input_type[(int)cc_type] != InputControlType.Count)
			{
				if (c_input_control[(int)cc_type].IsPressed)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Priority runs primary key, then alt key, then the gamepad. Holding D while the stick
		/// reads −0.4 returns 1. With invert on, a stick at 0.6 returns −0.6.
		/// </summary>
		public float AnalogValue(CCInput cc_type)
		{
			if (input_kb[(int)cc_type] != KeyCode.None)
			{
				if (Input.GetKey(input_kb[(int)cc_type]))
					return 1;
			}

			if (input_kb_alt[(int)cc_type] != KeyCode.None)
			{
				if (Input.GetKey(input_kb_alt[(int)cc_type]))
					return -1;
			}

			//Test the input control first
			if (input_type[(int)cc_type] != InputControlType.Count)
			{
				return (input_invert[(int)cc_type] ? -1 : 1) * c_input_control[(int)cc_type].Value;
			}

			return 0;
		}

		////////////
		// Save and load controls

		public void SaveControlData()
		{			
			// Layout is the key line followed by four lines per input: type as int, invert as
			// True/False, key as int, alt key as int. That is 25 lines for six inputs.
			StreamWriter writer = new StreamWriter(controls_filename);

			//key
			writer.WriteLine(CONTROLS_KEY);

			for (int i = 0; i < (int)CCInput.NUM; ++i)
			{
				writer.WriteLine(((int)input_type[i]).ToString());
				writer.WriteLine(input_invert[i].ToString());
				writer.WriteLine(((int)input_kb[i]).ToString());
				writer.WriteLine(((int)input_kb_alt[i]).ToString());
			}

			writer.Close();
		}

		public void LoadControlData()
		{
			if (File.Exists(controls_filename))
			{
				StreamReader reader = new StreamReader(controls_filename);
				try
				{
					//key
					string s = reader.ReadLine();
					// On a key mismatch, nothing is read and the current bindings stay.
					if (s == Controls.CONTROLS_KEY)
					{
						for (int i = 0; i < (int)CCInput.NUM; ++i)
						{
							// A parse failure throws into the catch below, and entries already
							// assigned are kept.
							input_type[i] = (InputControlType)int.Parse(reader.ReadLine());
							input_invert[i] = Boolean.Parse(reader.ReadLine());
							input_kb[i] = (KeyCode)int.Parse(reader.ReadLine());
							input_kb_alt[i] = (KeyCode)int.Parse(reader.ReadLine());
						}
					}
					else
					{
						Debug.Log("Controls save file has an incorrect key");
					}
				}
				catch
				{
					Debug.Log("Controls save file had an error while reading");
				}
				finally
				{
					// Closes the reader whether reading succeeded or threw.
					reader.Close();
				}
			}
			else
			{
				Debug.Log("Controls save file does not exist");
			}
		}
	}
}
