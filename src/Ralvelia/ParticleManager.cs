using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
	/// <summary>
	/// One pooled sprite particle. RGame.DrawParticlesBack/Front/Add draw it while alive;
	/// ParticleManager.UpdateSparkle moves, spins, scales and fades it. Its alpha is color.a.
	/// </summary>
	public class Particle
	{
		public bool alive;
		public bool resize;
		public int tex_index;
		
		public Vector2 position;
		public Vector2 velocity;
		public float deceleration;
		public float rotation;
		public float rot_speed;
		public Vector2 scale;
		public Vector2 scale_grow;
		public Color color;
		public float fade;
	}
	
	/// <summary>
	/// Fixed pool of MAX_PARTICLES particles (the capacity given to the constructor), reused in
	/// place. The emitters spawn bursts into free slots and drop what does not fit. Speeds, spins
	/// and growths are per frame at 60 Hz, scaled by RGame.FRAMETIME_RATIO; fades are alpha per
	/// second. Angles follow RGlobal.AngleToVector (0 is up, clockwise), and a particle's scale.y
	/// lies along its rotation, so streaks and debris point the way they move.
	/// </summary>
	public class ParticleManager
	{
		// Alpha per second at least, once FadeAway is called: every particle is gone within 0.25 s.
		public const float FADE_AWAY_SPEED = 4f;
		
		public int MAX_PARTICLES;
		
		public int num_particles;
		public int next_particle;
		
		public Particle[] particle;
		
		public RGame game;
		
		public ParticleManager(RGame g, int max_particles)
		{
			game = g;
			MAX_PARTICLES = max_particles;
			particle = new Particle[MAX_PARTICLES];
			
			for (int i=0; i<MAX_PARTICLES; i++)
				particle[i] = new Particle();
		}
		
		public void DestroyAll()
		{
			for (int i=0; i<MAX_PARTICLES; i++)
				particle[i].alive = false;
			num_particles = 0;
		}
		
		/// <summary>
		/// Live particles drop to alpha 1 at most and fade at FADE_AWAY_SPEED or faster.
		/// </summary>
		public void FadeAway()
		{
			for (int i=0; i<MAX_PARTICLES; i++)
			{
				if (particle[i].alive)
				{
					if (particle[i].color.a > 1f) particle[i].color.a = 1f;
					if (particle[i].fade < FADE_AWAY_SPEED) particle[i].fade = FADE_AWAY_SPEED;
				}
			}
		}
		
		/// <summary>
		/// Once a frame: slows, moves, spins, grows and fades every live particle. A particle is
		/// freed when its alpha reaches 0 or its scale shrinks to 0 on either axis.
		/// </summary>
		public void UpdateSparkle()
		{
			float ratio = RGame.FRAMETIME_RATIO;
			Particle p;
			
			for (int i=0; i<MAX_PARTICLES; i++)
			{
				if (particle[i].alive)
				{
					p = particle[i];
					p.velocity = p.velocity * (1f - p.deceleration * ratio);
					p.position = p.position + p.velocity * ratio;
					p.rotation += p.rot_speed * ratio;
					p.scale = p.scale + p.scale_grow * ratio;
					p.color.a -= p.fade * RGame.FRAMETIME_ACTUAL;
					
					if (p.color.a <= 0f || p.scale.x <= 0f || p.scale.y <= 0f)
					{
						p.alive = false;
						num_particles--;
					}
				}
			}
		}
		
		/// <summary>
		/// Takes the next free slot; does nothing when the pool is full.
		/// </summary>
		private void Create(int tex_index, Vector2 pos, Vector2 vel, float deceleration, float rot, float rot_speed,
			Vector2 scale, Vector2 scale_grow, Color c, float alpha, float fade, bool resize)
		{
			if (num_particles >= MAX_PARTICLES)
				return;
			
			// The search goes on from the last slot taken and wraps, so a burst fills the pool in
			// order instead of rescanning from 0 for every particle.
			while (particle[next_particle].alive)
				next_particle = (next_particle + 1) % MAX_PARTICLES;
			
			Particle p = particle[next_particle];
			p.alive = true;
			p.resize = resize;
			p.tex_index = tex_index;
			p.position = pos;
			p.velocity = vel;
			p.deceleration = deceleration;
			p.rotation = rot;
			p.rot_speed = rot_speed;
			p.scale = scale;
			p.scale_grow = scale_grow;
			p.color = c;
			// Particles made while the room fades (particle_fade below 1) start dimmer.
			p.color.a = alpha * game.particle_fade;
			p.fade = fade;
			
			num_particles++;
		}
		
		/// <summary>
		/// A colour picked at random between c1 and c2.
		/// </summary>
		private Color RandomColor(Color c1, Color c2)
		{
			return Color.Lerp(c1, c2, Random.Range(0f, 1f));
		}
		
		/// <summary>
		/// One thin piece of debris of width by length (scale.x by scale.y) leaving position at
		/// angle. Inward pieces start offset out, move towards position and lie across their
		/// direction.
		/// </summary>
		private void Debris(int tex_index, Vector2 position, float angle, float speed_min, float speed_max, float deceleration,
			float length_min, float length_max, float width, float length_grow, float width_grow, Color c1, Color c2,
			float alpha, float fade, float offset, bool resize, bool inward)
		{
			Vector2 dir = RGlobal.AngleToVector(angle);
			float speed = Random.Range(speed_min, speed_max);
			
			Create(tex_index, position + dir * offset, dir * (inward ? -speed : speed), deceleration,
				inward ? angle + Mathf.PI * 0.5f : angle, 0f,
				new Vector2(width, Random.Range(length_min, length_max)), new Vector2(width_grow, length_grow),
				RandomColor(c1, c2), alpha, fade, resize);
		}
		
		/// <summary>
		/// One particle moving along direction at speed (both may be zero for a flash in place),
		/// spinning by rot_speed and growing by scale_grow per frame, fading by fade per second.
		/// </summary>
		public void Single2(int tex_index, Vector2 position, Vector2 direction, float speed, float deceleration,
			float rotation, float rot_speed, Vector2 scale, Vector2 scale_grow, Color c1, Color c2,
			float alpha, float fade, bool resize = false)
		{
			Create(tex_index, position, direction * speed, deceleration, rotation, rot_speed, scale, scale_grow,
				RandomColor(c1, c2), alpha, fade, resize);
		}
		
		/// <summary>
		/// count pieces of debris flying out from position in random directions.
		/// </summary>
		public void RadialDebris(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float deceleration, float length_min, float length_max, float width, float length_grow, float width_grow,
			Color c1, Color c2, float alpha, float fade, bool resize)
		{
			for (int i=0; i<count; i++)
			{
				Debris(tex_index, position, Random.Range(0f, RGlobal.DEGREES_360), speed_min, speed_max, deceleration,
					length_min, length_max, width, length_grow, width_grow, c1, c2, alpha, fade, 0f, resize, false);
			}
		}
		
		/// <summary>
		/// count pieces of debris flying out along each of directions evenly spaced angles, the
		/// first at rotation.
		/// </summary>
		public void RadialDebrisRegular(int tex_index, Vector2 position, int directions, int count, float rotation,
			float speed_min, float speed_max, float deceleration, float length_min, float length_max, float width,
			float length_grow, float width_grow, Color c1, Color c2, float alpha, float fade, bool resize = false)
		{
			DebrisRegular(tex_index, position, directions, count, rotation, speed_min, speed_max, deceleration,
				length_min, length_max, width, length_grow, width_grow, c1, c2, alpha, fade, 0f, resize, false);
		}
		
		/// <summary>
		/// RadialDebrisRegular run backwards: the pieces start offset out along each direction,
		/// lie across it and close in on position. With offset at a tile's half size they line
		/// the tile's edges; a negative fade fades them in from alpha 0 (they then die by
		/// shrinking).
		/// </summary>
		public void RadialDebrisRegularInvert(int tex_index, Vector2 position, int directions, int count, float rotation,
			float speed_min, float speed_max, float deceleration, float length_min, float length_max, float width,
			float length_grow, float width_grow, Color c1, Color c2, float alpha, float fade, float offset,
			bool resize = false)
		{
			DebrisRegular(tex_index, position, directions, count, rotation, speed_min, speed_max, deceleration,
				length_min, length_max, width, length_grow, width_grow, c1, c2, alpha, fade, offset, resize, true);
		}
		
		private void DebrisRegular(int tex_index, Vector2 position, int directions, int count, float rotation,
			float speed_min, float speed_max, float deceleration, float length_min, float length_max, float width,
			float length_grow, float width_grow, Color c1, Color c2, float alpha, float fade, float offset,
			bool resize, bool inward)
		{
			float step = RGlobal.DEGREES_360 / directions;
			
			for (int d=0; d<directions; d++)
			{
				for (int i=0; i<count; i++)
				{
					Debris(tex_index, position, rotation + step * d, speed_min, speed_max, deceleration,
						length_min, length_max, width, length_grow, width_grow, c1, c2, alpha, fade, offset, resize, inward);
				}
			}
		}
		
		/// <summary>
		/// count round sparks flying out from position in random directions.
		/// </summary>
		public void RadialSparks(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float deceleration, float scale_min, float scale_max, float scale_grow, Color c1, Color c2, float alpha,
			float fade_min, float fade_max, bool resize = false)
		{
			RadialSparksOffset(tex_index, position, count, speed_min, speed_max, deceleration, scale_min, scale_max,
				scale_grow, c1, c2, alpha, fade_min, fade_max, 0f, resize);
		}
		
		/// <summary>
		/// RadialSparks starting on a circle of radius offset around position.
		/// </summary>
		public void RadialSparksOffset(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float deceleration, float scale_min, float scale_max, float scale_grow, Color c1, Color c2, float alpha,
			float fade_min, float fade_max, float offset, bool resize = false)
		{
			Radial(tex_index, position, count, speed_min, speed_max, deceleration, Vector2.one * scale_min,
				Vector2.one * scale_max, Vector2.one * scale_grow, c1, c2, alpha, fade_min, fade_max, offset, resize);
		}
		
		/// <summary>
		/// count streaks of the given scale (x width, y length) flying out in random directions.
		/// </summary>
		public void RadialStreaks2(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float deceleration, Vector2 scale, Vector2 scale_grow, Color c1, Color c2, float alpha,
			float fade_min, float fade_max, bool resize)
		{
			RadialStreaksOffset(tex_index, position, count, speed_min, speed_max, deceleration, scale, scale_grow,
				c1, c2, alpha, fade_min, fade_max, 0f, resize);
		}
		
		/// <summary>
		/// RadialStreaks2 starting on a circle of radius offset around position.
		/// </summary>
		public void RadialStreaksOffset(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float deceleration, Vector2 scale, Vector2 scale_grow, Color c1, Color c2, float alpha,
			float fade_min, float fade_max, float offset, bool resize = false)
		{
			Radial(tex_index, position, count, speed_min, speed_max, deceleration, scale, scale, scale_grow,
				c1, c2, alpha, fade_min, fade_max, offset, resize);
		}
		
		/// <summary>
		/// count particles flying out in random directions from a circle of radius offset, each
		/// sized between scale_min and scale_max.
		/// </summary>
		void Radial(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float deceleration, Vector2 scale_min, Vector2 scale_max, Vector2 scale_grow, Color c1, Color c2, float alpha,
			float fade_min, float fade_max, float offset, bool resize)
		{
			float angle;
			Vector2 dir;
			
			for (int i=0; i<count; i++)
			{
				angle = Random.Range(0f, RGlobal.DEGREES_360);
				dir = RGlobal.AngleToVector(angle);
				Create(tex_index, position + dir * offset, dir * Random.Range(speed_min, speed_max), deceleration, angle, 0f,
					Vector2.Lerp(scale_min, scale_max, Random.Range(0f, 1f)), scale_grow,
					RandomColor(c1, c2), alpha, Random.Range(fade_min, fade_max), resize);
			}
		}
		
		/// <summary>
		/// count streaks all flying at angle, each starting at a random point within range_x and
		/// range_y of position.
		/// </summary>
		public void DirectionalStreaks2(int tex_index, Vector2 position, int count, float range_x, float range_y,
			float angle, Vector2 scale, Vector2 scale_grow, float speed_min, float speed_max, float deceleration,
			Color c1, Color c2, float alpha, float fade_min, float fade_max, bool resize = false)
		{
			Vector2 dir = RGlobal.AngleToVector(angle);
			
			for (int i=0; i<count; i++)
			{
				Create(tex_index, position + RGlobal.RandomVector(-range_x, range_x, -range_y, range_y),
					dir * Random.Range(speed_min, speed_max), deceleration, angle, 0f,
					scale, scale_grow, RandomColor(c1, c2), alpha, Random.Range(fade_min, fade_max), resize);
			}
		}
		
		/// <summary>
		/// count sparks spread over a diamond of half-widths range_x and range_y around position,
		/// each moving straight out from the centre.
		/// </summary>
		public void RandomBoxRangeDiamond(int tex_index, Vector2 position, int count, float speed_min, float speed_max,
			float range_x, float range_y, float scale_min, float scale_max, float scale_grow, Color c1, Color c2,
			float alpha, float fade_min, float fade_max, bool resize)
		{
			float angle, edge;
			Vector2 dir;
			
			for (int i=0; i<count; i++)
			{
				angle = Random.Range(0f, RGlobal.DEGREES_360);
				dir = RGlobal.AngleToVector(angle);
				// Distance from the centre to the diamond's edge along dir.
				edge = 1f / (Mathf.Abs(dir.x) / range_x + Mathf.Abs(dir.y) / range_y);
				Create(tex_index, position + dir * (edge * Random.Range(0f, 1f)), dir * Random.Range(speed_min, speed_max), 0f,
					angle, 0f, Vector2.one * Random.Range(scale_min, scale_max), Vector2.one * scale_grow,
					RandomColor(c1, c2), alpha, Random.Range(fade_min, fade_max), resize);
			}
		}
		
		/// <summary>
		/// count sparks at random points within range_x and range_y of position, all moving along
		/// direction (taken as a unit vector).
		/// </summary>
		public void RandomBoxRangeDir(int tex_index, Vector2 position, Vector2 direction, int count, float speed_min,
			float speed_max, float range_x, float range_y, float scale_min, float scale_max, float scale_grow,
			Color c1, Color c2, float alpha, float fade_min, float fade_max, bool resize)
		{
			float angle = RGlobal.VectorToAngle(direction);
			
			for (int i=0; i<count; i++)
			{
				Create(tex_index, position + RGlobal.RandomVector(-range_x, range_x, -range_y, range_y),
					direction * Random.Range(speed_min, speed_max), 0f, angle, 0f,
					Vector2.one * Random.Range(scale_min, scale_max), Vector2.one * scale_grow,
					RandomColor(c1, c2), alpha, Random.Range(fade_min, fade_max), resize);
			}
		}
	}
}
