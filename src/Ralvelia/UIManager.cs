using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
	/// <summary>
	/// Fixed pool of MAX_UI_ELEMENTS interface elements for one UI layer (0 front, 1 pause, see
	/// UILayerTypes). Slots are reused by index; an element frees its slot itself when its
	/// fade-out ends. Removing elements starts their fade-out rather than cutting them off.
	/// </summary>
	public class UIManager
	{
		public static int MAX_UI_ELEMENTS = 32;
		
		public int layer;
		public UIElement[] ui_element;
		
		// Slot indices of the live elements in drawing order, rebuilt every Draw.
		int[] draw_order;
		
		public RGame game;
		
		public UIManager(RGame g)
		{
			game = g;
			ui_element = new UIElement[MAX_UI_ELEMENTS];
			draw_order = new int[MAX_UI_ELEMENTS];
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				ui_element[i] = new UIElement(game);
			}
		}
		
		/// <summary>
		/// Sets which UI layer this pool is (it becomes each element's owner) and empties every
		/// slot at once.
		/// </summary>
		public void Initialize(int l)
		{
			layer = l;
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				ui_element[i].alive = false;
			}
		}
		
		/// <summary>
		/// Returns the lowest free slot, or -1 when all are in use (fading ones included).
		/// </summary>
		public int FindNextElement()
		{
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (!ui_element[i].alive)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// s is the depth: higher values draw over lower ones. Returns the slot used, or -1 when
		/// the pool is full.
		/// </summary>
		public int CreateUIElement(Vector2 pos, int s, UIElementType ut)
		{
			int idx = FindNextElement();
			if (idx > -1)
			{
				ui_element[idx].Create(pos, idx, s, ut, layer);
				ui_element[idx].PostInitialize();
			}
			return idx;
		}
		
		public int CreateUIElement(Vector2 pos, int s, UIElementType ut, string s1)
		{
			int idx = FindNextElement();
			if (idx > -1)
			{
				ui_element[idx].Create(pos, idx, s, ut, layer, s1);
				ui_element[idx].PostInitialize();
			}
			return idx;
		}
		
		/// <summary>
		/// dt is the seconds before the element fades out by itself; zero or less keeps it.
		/// </summary>
		public int CreateUIElement(Vector2 pos, int s, UIElementType ut, string s1, string s2, float dt)
		{
			int idx = FindNextElement();
			if (idx > -1)
			{
				ui_element[idx].Create(pos, idx, s, ut, layer, s1, s2, dt);
				ui_element[idx].PostInitialize();
			}
			return idx;
		}
		
		public int CreateUIElement(Vector2 pos, int s, UIElementType ut, string s1, string s2, string s3, string s4, float dt)
		{
			int idx = FindNextElement();
			if (idx > -1)
			{
				ui_element[idx].Create(pos, idx, s, ut, layer, s1, s2, s3, s4, dt);
				ui_element[idx].PostInitialize();
			}
			return idx;
		}
		
		public void Update()
		{
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (ui_element[i].alive)
				{
					ui_element[i].Update();
				}
			}
		}
		
		/// <summary>
		/// Draws the live elements in rising sort order, so higher values end up on top;
		/// equal depths keep slot order.
		/// </summary>
		public void Draw()
		{
			int n = 0;
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (ui_element[i].alive)
				{
					int j = n;
					while (j > 0 && ui_element[draw_order[j-1]].sort > ui_element[i].sort)
					{
						draw_order[j] = draw_order[j-1];
						j--;
					}
					draw_order[j] = i;
					n++;
				}
			}
			
			for (int k=0; k<n; k++)
			{
				ui_element[draw_order[k]].Draw();
			}
		}
		
		/// <summary>
		/// Every live element starts fading out and frees its slot once invisible.
		/// </summary>
		public void DestroyAll()
		{
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (ui_element[i].alive)
				{
					ui_element[i].FadeAndDie();
				}
			}
		}
		
		public void DestroyAllButType(UIElementType ut)
		{
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (ui_element[i].alive && ui_element[i].type != ut)
				{
					ui_element[i].FadeAndDie();
				}
			}
		}
		
		public void DestroyType(UIElementType ut)
		{
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (ui_element[i].alive && ui_element[i].type == ut)
				{
					ui_element[i].FadeAndDie();
				}
			}
		}
		
		/// <summary>
		/// True when a live element of this type is not already fading out, so a screen that is
		/// leaving does not stop a new one of the same type being made.
		/// </summary>
		public bool TypeExists(UIElementType ut)
		{
			for (int i=0; i<MAX_UI_ELEMENTS; i++)
			{
				if (ui_element[i].alive && !ui_element[i].fade_die && ui_element[i].type == ut)
				{
					return true;
				}
			}
			return false;
		}
	}
}
