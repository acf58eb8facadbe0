// Stand-in for the Unity engine: the host API, the frame loop, messages, destruction, cloning and prefab loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameStep = 1 / 60f;
		public static bool quit;
		public static List<Exception> exceptions = new List<Exception>();
		public static IReadOnlyList<GuiRecord> Gui { get { return GUI.records; } }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool assetMode;
		static int defer;
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static List<(string name, Action build)> scenes = new List<(string, Action)>();
		static List<(int index, bool additive)> loads = new List<(int, bool)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

		public static void Build(Action build)
		{
			defer++;
			try
			{
				build();
			}
			finally
			{
				EndDefer();
			}
		}

		public static void Press(string button) { Input.pressed.Add(button); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static void Click(float x, float y) { GUI.click = new Vector2(x, y); }

		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
			}
			objects.Clear();
			destroys.Clear();
			coroutines.Clear();
			pending.Clear();
			defer = 0;
			assetMode = false;
			scenes.Clear();
			loads.Clear();
			exceptions.Clear();
			quit = false;
			Time.now = 0;
			Time.frames = 0;
			Input.pressed.Clear();
			Input.axes.Clear();
			GUI.records.Clear();
			GUI.click = null;
			PlayerPrefs.prefs.Clear();
			Resources.cache.Clear();
			Application.levelName = "";
			Application.level = 0;
			Physics.Reset();
			Random.rng = new System.Random(0);
		}

		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++)
			{
				List<(int index, bool additive)> now = new List<(int, bool)>(loads);
				loads.Clear();
				foreach ((int index, bool additive) l in now)
					Load(l.index, l.additive);
				Time.frames++;
				// Time always moves by frameStep and FixedUpdate runs once per frame here, where
				// Unity takes deltaTime from the real clock and runs FixedUpdate zero or more
				// times a frame.
				Time.now += frameStep;
				Starts();
				Each("FixedUpdate");
				Physics.Step(frameStep);
				Starts();
				Each("Update");
				for (bool ran = true; ran;)
				{
					ran = false;
					foreach (Coroutine c in coroutines.ToArray())
						if (!c.done && c.Ready())
						{
							c.Run();
							ran = true;
						}
					coroutines.RemoveAll(c => c.done);
				}
				Each("LateUpdate");
				GUI.records.Clear();
				// OnGUI runs once per frame here; Unity calls it at least twice a frame, for
				// layout and repaint, plus once per input event.
				Each("OnGUI");
				GUI.click = null;
				EndOfFrame();
				Input.pressed.Clear();
			}
		}

		internal static void QueueLoad(int index, string name, bool additive)
		{
			if (index < 0 || index >= scenes.Count)
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else
				loads.Add((index, additive));
		}

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }

		static void Load(int index, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !g.keep)
						DestroyNow(g);
				Application.levelName = scenes[index].name;
				Application.level = index;
			}
			Build(scenes[index].build);
			if (!additive)
				foreach (MonoBehaviour m in Behaviours())
					if (m.awoken)
						Send(m, "OnLevelWasLoaded", index);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is MonoBehaviour m)
							all.Add(m);
			return all;
		}

		static void Starts()
		{
			foreach (MonoBehaviour m in Behaviours())
				if (m.onEnabled && !m.started && !m.destroyed)
				{
					m.started = true;
					Send(m, "Start");
				}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour m in Behaviours())
				if (m.started && m.onEnabled && !m.destroyed && m.go.activeInHierarchy)
					Send(m, message);
		}

		static void EndOfFrame()
		{
			List<(Object obj, float time)> due = destroys.FindAll(d => d.time <= Time.time + 1e-4f);
			destroys.RemoveAll(d => d.time <= Time.time + 1e-4f);
			foreach ((Object obj, float time) d in due)
			{
				if (d.obj.destroyed)
					continue;
				// A Destroy aimed at a Transform is dropped silently here, where Unity refuses it
				// with an error message.
				if (d.obj is GameObject g)
					DestroyNow(g);
				else if (d.obj is Component c && !(c is Transform))
				{
					if (c is MonoBehaviour m)
						Kill(m);
					c.destroyed = true;
					c.go.components.Remove(c);
				}
				else if (!(d.obj is Component))
					d.obj.destroyed = true;
			}
		}

		static void DestroyNow(GameObject g)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(g.transform, all);
			foreach (GameObject x in all)
				foreach (Component c in x.components.ToArray())
					if (c is MonoBehaviour m)
						Kill(m);
			if (g.transform.parentT != null)
				g.transform.parentT.children.Remove(g.transform);
			foreach (GameObject x in all)
			{
				x.destroyed = true;
				foreach (Component c in x.components)
					c.destroyed = true;
				objects.Remove(x);
			}
		}

		static void Subtree(Transform t, List<GameObject> all)
		{
			all.Add(t.go);
			foreach (Transform c in t.children)
				Subtree(c, all);
		}

		static void Kill(MonoBehaviour m)
		{
			if (m.onEnabled)
				Disable(m);
			if (m.awoken)
				Send(m, "OnDestroy");
			StopCoroutines(m);
		}

		static void StopCoroutines(MonoBehaviour m)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)m)
					c.done = true;
		}

		// Called when a component appears on (or its object becomes) active in the scene.
		internal static void Wake(MonoBehaviour m)
		{
			if (defer > 0)
			{
				pending.Add(m);
				return;
			}
			if (m.destroyed || !m.go.activeInHierarchy)
				return;
			if (!m.awoken)
			{
				m.awoken = true;
				Send(m, "Awake");
			}
			if (m.enabled && !m.onEnabled && !m.destroyed && m.go.activeInHierarchy)
				Enable(m);
		}

		static void EndDefer()
		{
			if (--defer > 0)
				return;
			List<MonoBehaviour> now = new List<MonoBehaviour>(pending);
			pending.Clear();
			foreach (MonoBehaviour m in now)
				Wake(m);
		}

		internal static void Enable(MonoBehaviour m)
		{
			m.onEnabled = true;
			Send(m, "OnEnable");
		}

		internal static void Disable(MonoBehaviour m)
		{
			m.onEnabled = false;
			Send(m, "OnDisable");
		}

		internal static void Propagate(GameObject g, bool active)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(g.transform, all);
			foreach (GameObject x in all)
				if (x.activeInHierarchy == active)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour m)
						{
							if (active)
								Wake(m);
							else
							{
								if (m.onEnabled)
									Disable(m);
								StopCoroutines(m);
							}
						}
		}

		internal static void SendAll(GameObject g, string message, object arg)
		{
			if (!g.activeInHierarchy)
				return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour m && m.awoken && !m.destroyed)
					Send(m, message, arg);
		}

		internal static void Send(MonoBehaviour m, string message, object arg = null)
		{
			Type type = m.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo mi))
			{
				for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
				methods[(type, message)] = mi;
			}
			if (mi == null)
				return;
			try
			{
				object r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e)
					m.StartCoroutine(e);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = original.CloneObject();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			defer++;
			GameObject root;
			try
			{
				root = Copy(src, null, map);
				root.name = src.name + "(Clone)";
				if (position != null)
				{
					root.transform.position = position.Value;
					root.transform.rotation = rotation.Value;
				}
				foreach (KeyValuePair<Object, Object> p in map)
					if (p.Key is Component c && !(c is Transform))
						CopyFields(c, (Component)p.Value, map);
			}
			finally
			{
				EndDefer();
			}
			return map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { layer = src.layer, tag = src.tag, active = src.active };
			map[src] = g;
			map[src.transform] = g.transform;
			if (parent != null)
			{
				g.transform.parentT = parent;
				parent.children.Add(g.transform);
			}
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed)
					map[c] = g.AddComponent(c.GetType());
			foreach (Transform ch in src.transform.children)
				Copy(ch.go, g.transform, map);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b)
				((Behaviour)dst).on = b.on;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				// Values that are not Unity objects, arrays or generic lists, such as class
				// instances or dictionaries, end up shared by the original and the clone; Unity
				// copies serializable classes and leaves unserialized fields, a Dictionary among
				// them, at their initial values.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
						f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
				return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				Array r = (Array)a.Clone();
				for (int i = 0; i < r.Length; i++)
					r.SetValue(Remap(r.GetValue(i), map), i);
				return r;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l)
					r.Add(Remap(x, map));
				return r;
			}
			return v;
		}

		internal static GameObject LoadPrefab(string json)
		{
			assetMode = true;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Node(doc.RootElement, null);
			}
			finally
			{
				assetMode = false;
			}
		}

		static GameObject Node(JsonElement e, Transform parent)
		{
			GameObject g = new GameObject(e.TryGetProperty("name", out JsonElement v) ? v.GetString() : "GameObject");
			if (parent != null)
				g.transform.SetParent(parent);
			if (e.TryGetProperty("tag", out v))
				g.tag = v.GetString();
			if (e.TryGetProperty("layer", out v))
				g.layer = v.GetInt32();
			if (e.TryGetProperty("components", out v))
				foreach (JsonProperty p in v.EnumerateObject())
				{
					Type type = FindType(p.Name);
					if (type == null)
						throw new ArgumentException("Unknown component type " + p.Name);
					Component c = type == typeof(Transform) ? g.transform : g.AddComponent(type);
					SetMembers(c, p.Value);
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement ch in v.EnumerateArray())
					Node(ch, g.transform);
			return g;
		}

		// Engine types, then game types (the game assembly may not be loaded yet).
		static Type FindType(string name)
		{
			return typeof(Object).Assembly.GetType("UnityEngine." + name) ?? Type.GetType(name + ", Assembly-CSharp");
		}

		static void SetMembers(object target, JsonElement e)
		{
			foreach (JsonProperty p in e.EnumerateObject())
			{
				// Only public fields can be set from the JSON here; a Unity prefab also stores
				// private fields marked SerializeField.
				FieldInfo f = target.GetType().GetField(p.Name);
				if (f == null)
					throw new ArgumentException("No field " + p.Name + " on " + target.GetType().Name);
				f.SetValue(target, Convert(p.Value, f.FieldType));
			}
		}

		static object Convert(JsonElement v, Type type)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Number:
					return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
				case JsonValueKind.True:
				case JsonValueKind.False:
					return v.GetBoolean();
				case JsonValueKind.String:
					return v.GetString();
			}
			float[] n = v.EnumerateArray().Select(a => a.GetSingle()).ToArray();
			return new Vector3(n[0], n[1], n[2]);
		}
	}
}
