// Stand-in for the Unity engine's scene objects: GameObject, Component, MonoBehaviour, Transform,
// Camera, BoxCollider, Mesh and its renderer, Material, Texture and the audio components. They keep
// what is set on them; nothing is rendered or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> scene = new List<GameObject>();

		readonly List<Component> components = new List<Component>();
		public int layer;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			scene.Add(this);
			transform = AddComponent<Transform>();
		}

		public static GameObject Find(string name)
		{
			for (int i = scene.Count - 1; i >= 0; i--)
			{
				if (scene[i].name == name) { return scene[i]; }
			}
			return null;
		}

		/// <summary>Empties the scene, so a host can load a new one.</summary>
		public static void ClearScene() { scene.Clear(); }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (type.IsInstanceOfType(components[i])) { return components[i]; }
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public Color backgroundColor;

		/// <summary>An orthographic camera's ray: straight ahead (+z) from the point of the view
		/// plane under the screen position.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			// This stub always casts an orthographic ray along +z from the camera's position and
			// ignores its rotation and fieldOfView, unlike Unity, which builds the ray from the
			// camera's actual projection, perspective by default, and its orientation.
			float aspect = (float)Screen.width / Screen.height;
			float wx = transform.position.x + (pos.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
			float wy = transform.position.y + (pos.y / Screen.height * 2f - 1f) * orthographicSize;
			return new Ray(new Vector3(wx, wy, transform.position.z), new Vector3(0f, 0f, 1f));
		}
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Where the ray enters the box, within maxDistance (slab test).</summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			// The box is placed only by the transform's position here, while Unity's BoxCollider
			// also follows the transform's rotation and scale.
			Vector3 c = transform.position + center;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - size.x / 2f, c.y - size.y / 2f, c.z - size.z / 2f };
			float[] hi = { c.x + size.x / 2f, c.y + size.y / 2f, c.z + size.z / 2f };
			float tmin = 0f;
			float tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) { return false; }
			}
			hit.distance = tmin;
			hit.point = ray.GetPoint(tmin);
			return true;
		}
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These fields hand back the stored arrays themselves, whereas Unity's Mesh properties
		/// return copies, so changing an element here changes the mesh.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public int renderQueue;
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public float mipMapBias;
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public bool loop;
		public bool isPlaying;
		public int priority = 128;
		public int timeSamples;

		/// <summary>With no sound device, a clip plays for no time; only a looping one keeps
		/// playing until stopped.</summary>
		public void Play() { isPlaying = loop && clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
		public float lowpassResonanceQ = 1f;
	}
}
