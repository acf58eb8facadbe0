// Stand-in for the Unity engine: cameras, lights, renderers, materials, animation, audio, particles and GUI (they record, draw nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Nothing = 4 }

	public enum ScaleMode { ScaleToFit }

	public class Camera : Behaviour
	{
		public bool orthographic, useOcclusionCulling = true;
		public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, aspect = 16f / 9f, fieldOfView = 60;
		public RenderTexture targetTexture;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public int cullingMask = -1;
		public List<string> renders = new List<string>();

		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public void SetReplacementShader(Shader shader, string tag) { }

		/// <summary>
		/// Draws nothing: unlike Unity, which renders the camera with the replacement shader, this
		/// only appends the tag to renders.
		/// </summary>
		public void RenderWithShader(Shader shader, string tag) { renders.Add(tag); }
	}

	public class Light : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true, receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial;
		[NonSerialized] bool instanced;

		public Material material
		{
			get
			{
				if (!instanced)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					sharedMaterial.name += " (Instance)";
					instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get { return sharedMesh ?? (sharedMesh = new Mesh()); }
			set { sharedMesh = value; }
		}
	}

	public class Shader : Object
	{
		static Dictionary<string, int> ids = new Dictionary<string, int>();

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
				ids[name] = id = ids.Count + 1;
			return id;
		}

		public static void SetGlobalColor(int id, Color c) { }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Material() { }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string n) { return colors.TryGetValue(n, out Color c) ? c : Color.white; }
		public void SetColor(string n, Color c) { colors[n] = c; }
		public float GetFloat(string n) { return floats.TryGetValue(n, out float f) ? f : 0; }
		public void SetFloat(string n, float f) { floats[n] = f; }
		public Texture GetTexture(string n) { return textures.TryGetValue(n, out Texture t) ? t : null; }
		public void SetTexture(string n, Texture t) { textures[n] = t; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		static Texture2D black;

		public static Texture2D blackTexture { get { return black ?? (black = new Texture2D { name = "black" }); } }
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// Width, height and depth are ignored here, while Unity creates a texture of that size.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10;
		public float simulatedTime;

		/// <summary>
		/// Only adds t to simulatedTime and ignores withChildren and restart, whereas Unity with
		/// restart true begins the simulation over.
		/// </summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true) { simulatedTime += t; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public bool enabled;
		public float weight, normalizedTime, speed = 1, length = 1;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public string lastPlayed;
		public int sampleCount;
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool Play() { return Play(clip == null ? null : clip.name); }

		/// <summary>
		/// Returns true for any non-null name, unlike Unity, which returns false when no animation
		/// of that name exists.
		/// </summary>
		public bool Play(string name)
		{
			lastPlayed = name;
			return name != null;
		}

		public void Sample() { sampleCount++; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool isPlaying;

		/// <summary>
		/// Only sets the flag, which stays true until Stop, while in Unity isPlaying turns false
		/// once the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GuiRecord
	{
		public Rect rect;
		public string text;
	}

	public static class GUI
	{
		internal static List<GuiRecord> records = new List<GuiRecord>();
		internal static Vector2? click;

		public static GUISkin skin { get; set; }
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;

		static void Add(Rect r, string text) { records.Add(new GuiRecord { rect = r, text = text }); }

		public static void Label(Rect position, string text) { Add(position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Add(position, text); }
		public static void DrawTexture(Rect position, Texture image) { Add(position, null); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Add(position, null); }

		public static bool Button(Rect position, string text)
		{
			Add(position, text);
			if (click == null || !position.Contains(click.Value))
				return false;
			click = null;
			return true;
		}
	}
}
