// Stand-in for the Unity engine's player loop: the scene's objects, one frame at a time, the input a
// host feeds it and what the frame draws. Not the engine; it runs the scripts as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	/// <summary>One thing drawn in a frame by GUI, Gizmos or Debug.DrawLine; Source is the script that drew it.</summary>
	public class Drawing
	{
		public string Kind, Text, Source;
		public Color Color;
		public Vector3 From, To;
		public Rect Rect;
		public GUIStyle Style;
		public float Until;
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int levelToLoad = -1;

		/// <summary>Builds level n after Application.LoadLevel(n); the scene is cleared first.</summary>
		public static Action<int> LevelLoader;
		public static bool QuitRequested;
		/// <summary>Whether OnDrawGizmos is called, as with the editor's gizmos toggle.</summary>
		public static bool GizmosOn;
		public static int FrameCount { get; private set; }
		public static readonly List<string> Log = new List<string>();
		public static readonly List<Drawing> Drawn = new List<Drawing>();
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public float resumeAt;
		}

		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static GameObject hovered, pressed;
		static readonly bool[] pressQueued = new bool[2];
		static string drawer;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Drops the scene, as before a level loads.</summary>
		public static void Clear()
		{
			objects.Clear();
			routines.Clear();
			touching.Clear();
			Drawn.Clear();
			hovered = pressed = null;
			Time.timeSinceLevelLoad = 0;
		}

		public static void MouseAt(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		/// <summary>Mouse button 0 (left) or 1 (right) goes down in the next frame and up in the frame after.</summary>
		public static void Press(int button) { pressQueued[button] = true; }

		public static void HoldKey(string name, bool held)
		{
			if (held) Input.keys.Add(name); else Input.keys.Remove(name);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			FrameCount++;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.leftUp = Input.down[0];
			for (int b = 0; b < 2; b++) Input.down[b] = pressQueued[b];
			pressQueued[0] = pressQueued[1] = false;
			GUI.clickUsed = false;
			Drawn.RemoveAll(d => d.Until <= Time.time);

			Triggers();
			Mouse();
			foreach (MonoBehaviour b in Behaviours(true))
				if (!b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Behaviours(true)) Call(b, "Update");
			foreach (Routine r in routines.ToArray())
				if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.frame < FrameCount && Time.time >= r.resumeAt) Step(r);
			foreach (GameObject go in objects.ToArray())
				foreach (AudioSource a in go.components.FindAll(c => c is AudioSource))
					if (go.activeInHierarchy && a.isPlaying && a.clip != null)
					{
						a.time += Time.deltaTime;
						// A clip played to its end stops, and its position reads 0 again, as in the engine.
						if (a.time >= a.clip.length) { a.time = 0; a.isPlaying = false; }
					}
			foreach (MonoBehaviour b in Behaviours(true)) Call(b, "OnGUI");
			if (GizmosOn)
				foreach (MonoBehaviour b in Behaviours(false)) { Gizmos.color = Color.white; Call(b, "OnDrawGizmos"); }

			if (levelToLoad >= 0)
			{
				int level = levelToLoad;
				levelToLoad = -1;
				Clear();
				LevelLoader(level);
			}
		}

		/// <summary>What the current message's script draws; Debug lines persist, the rest last one frame.</summary>
		internal static void Draw(Drawing d)
		{
			d.Source = drawer;
			if (d.Until == 0) d.Until = Time.time + Time.deltaTime / 2;
			Drawn.Add(d);
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void AwakeHeldBack(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !((MonoBehaviour)c).awoken) Awake((MonoBehaviour)c);
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) AwakeHeldBack(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			string was = drawer;
			drawer = r.owner.GetType().Name;
			try
			{
				if (r.steps.MoveNext())
				{
					r.frame = FrameCount;
					WaitForSeconds wait = r.steps.Current as WaitForSeconds;
					r.resumeAt = wait == null ? 0 : Time.time + wait.seconds - 1e-4f;
				}
				else routines.Remove(r);
			}
			catch (Exception e)
			{
				routines.Remove(r);
				Debug.Log("Exception in " + drawer + " coroutine: " + e);
			}
			drawer = was;
		}

		/// <summary>Behaviours of active objects, in the order they were made; enabled ones only if asked.</summary>
		static List<MonoBehaviour> Behaviours(bool enabledOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && (!enabledOnly || ((MonoBehaviour)c).enabled)) list.Add((MonoBehaviour)c);
			return list;
		}

		/// <summary>Calls a message method with its argument, or without it where it takes none.</summary>
		static void Call(MonoBehaviour b, string message, object argument = null)
		{
			MethodInfo m;
			if (!methods.TryGetValue((b.GetType(), message), out m))
			{
				m = null;
				foreach (MethodInfo candidate in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (candidate.Name == message && candidate.GetParameters().Length <= 1 && (m == null || candidate.GetParameters().Length == 1)) m = candidate;
				methods[(b.GetType(), message)] = m;
			}
			if (m == null) return;
			string was = drawer;
			drawer = b.GetType().Name;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { argument } : null);
				if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log("Exception in " + drawer + "." + message + ": " + e.InnerException);
			}
			drawer = was;
		}

		static void Send(GameObject go, string message, object argument = null)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Call((MonoBehaviour)c, message, argument);
		}

		/// <summary>Enter, Stay and Exit between each trigger box and each box whose object has a Rigidbody.</summary>
		static void Triggers()
		{
			List<Collider> all = Physics.Colliders(~0);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in all)
				foreach (Collider body in all)
				{
					if (!trigger.isTrigger || body.gameObject == trigger.gameObject || body.GetComponent<Rigidbody>() == null) continue;
					Vector3 min1, max1, min2, max2;
					Physics.Bounds(trigger, out min1, out max1);
					Physics.Bounds(body, out min2, out max2);
					bool overlap = true;
					for (int i = 0; i < 3; i++) overlap &= min1[i] < max2[i] && min2[i] < max1[i];
					if (overlap) now.Add((trigger, body));
				}
			foreach ((Collider, Collider) pair in now)
			{
				string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(pair.Item1.gameObject, message, pair.Item2);
				Send(pair.Item2.gameObject, message, pair.Item1);
			}
			foreach ((Collider, Collider) pair in touching)
				if (!now.Contains(pair) && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
				{
					Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
					Send(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
				}
			touching = now;
		}

		/// <summary>OnMouseEnter/Exit/Down/Up go to the object that the main camera's mouse ray hits first.</summary>
		static void Mouse()
		{
			GameObject over = null;
			RaycastHit hit;
			Camera camera = Camera.main;
			if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit)) over = hit.collider.gameObject;
			if (over != hovered)
			{
				if (hovered != null) Send(hovered, "OnMouseExit");
				if (over != null) Send(over, "OnMouseEnter");
				hovered = over;
			}
			if (Input.down[0] && over != null) Send(pressed = over, "OnMouseDown");
			if (Input.leftUp && pressed != null)
			{
				Send(pressed, "OnMouseUp");
				pressed = null;
			}
		}
	}
}
