using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
	/// <summary>
	/// One pooled shockwave ring. RGame.DrawParticlesFront/Add draw it with DrawRingVariable
	/// (color1 on the outer edge, color2 on the inner one, or color_flash on both while flash is
	/// set); RingManager.Update grows and fades it.
	/// </summary>
	public class Ring
	{
		public bool alive;
		public bool flash;
		public int tex_index;
		public int segments;
		
		public Vector2 position;
		public float rotation;
		public float radius;
		public float thickness;
		public float expand;
		
		// life runs from 1 down to 0 by fade (negative) per frame and scales both alphas.
		public float life;
		public float fade;
		public float alpha1;
		public float alpha2;
		public float flash_timer;
		
		public Color color1;
		public Color color2;
		public Color color_flash;
	}
	
	/// <summary>
	/// Fixed pool of MAX_RINGS rings (the capacity given to the constructor), reused in place.
	/// Growth and fade are per frame at 60 Hz, scaled by RGame.FRAMETIME_RATIO.
	/// </summary>
	public class RingManager
	{
		// Life per frame at most, once FadeAway is called: every ring is gone within 10 frames.
		public const float FADE_AWAY_SPEED = -0.1f;
		
		public int MAX_RINGS;
		
		public int num_rings;
		public int next_ring;
		
		public Ring[] ring;
		
		public RGame game;
		
		public RingManager(RGame g, int max_rings)
		{
			game = g;
			MAX_RINGS = max_rings;
			ring = new Ring[MAX_RINGS];
			
			for (int i=0; i<MAX_RINGS; i++)
				ring[i] = new Ring();
		}
		
		public void DestroyAll()
		{
			for (int i=0; i<MAX_RINGS; i++)
				ring[i].alive = false;
			num_rings = 0;
		}
		
		public void FadeAway()
		{
			for (int i=0; i<MAX_RINGS; i++)
			{
				if (ring[i].alive && ring[i].fade > FADE_AWAY_SPEED)
					ring[i].fade = FADE_AWAY_SPEED;
			}
		}
		
		/// <summary>
		/// A full ring of segments sides at position, first corner at rotation: radius grows by
		/// expand and life changes by fade (negative) per frame, and it is freed when life reaches
		/// 0. c1/alpha1 colour the outer edge and c2/alpha2 the inner one; it is drawn in white
		/// for the first flash_time seconds. Does nothing when the pool is full.
		/// </summary>
		public void FullRingFlash(int tex_index, Vector2 position, int segments, float rotation, float radius,
			float thickness, float expand, float fade, Color c1, float alpha1, Color c2, float alpha2, float flash_time)
		{
			if (num_rings >= MAX_RINGS)
				return;
			
			while (ring[next_ring].alive)
				next_ring = (next_ring + 1) % MAX_RINGS;
			
			Ring r = ring[next_ring];
			r.alive = true;
			r.tex_index = tex_index;
			r.position = position;
			r.segments = segments;
			r.rotation = rotation;
			r.radius = radius;
			r.thickness = thickness;
			r.expand = expand;
			r.fade = fade;
			r.life = 1f;
			r.color1 = c1;
			r.alpha1 = alpha1;
			r.color2 = c2;
			r.alpha2 = alpha2;
			r.color_flash = Color.white;
			r.flash_timer = flash_time;
			r.flash = flash_time > 0f;
			SetAlpha(r);
			
			num_rings++;
		}
		
		private void SetAlpha(Ring r)
		{
			r.color1.a = r.alpha1 * r.life;
			r.color2.a = r.alpha2 * r.life;
			r.color_flash.a = r.alpha1 * r.life;
		}
		
		public void Update()
		{
			float ratio = RGame.FRAMETIME_RATIO;
			Ring r;
			
			for (int i=0; i<MAX_RINGS; i++)
			{
				if (ring[i].alive)
				{
					r = ring[i];
					r.radius += r.expand * ratio;
					r.life += r.fade * ratio;
					
					if (r.flash)
					{
						r.flash_timer -= RGame.FRAMETIME_ACTUAL;
						if (r.flash_timer <= 0f) r.flash = false;
					}
					
					if (r.life <= 0f)
					{
						r.alive = false;
						num_rings--;
					}
					else SetAlpha(r);
				}
			}
		}
	}
}
