// Stand-in for the Unity engine's static services: Time, Input, Screen, Physics, Debug, Gizmos, GUI
// and Application. Their state is kept and advanced by the host loop, StandIn.Engine (Engine.cs).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

		public static float deltaTime { get; internal set; } = 0.02f;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 600;
	}

	public static class Input
	{
		internal static bool[] down = new bool[2];
		internal static bool leftUp;
		internal static HashSet<string> keys = new HashSet<string>();

		/// <summary>In pixels, from the bottom left corner of the screen.</summary>
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key.ToString().ToLowerInvariant()); }
	}

	public static class Application
	{
		/// <summary>The level is loaded when the frame ends.</summary>
		public static void LoadLevel(int index) { Engine.levelToLoad = index; }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log.Add("[frame " + Engine.FrameCount + "] " + (message == null ? "Null" : message)); }

		/// <summary>The line stays drawn for duration seconds of game time.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
			Engine.Draw(new Drawing { Kind = "debugline", Color = color, From = start, To = end, Until = Time.time + duration });
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { Engine.Draw(new Drawing { Kind = "line", Color = color, From = from, To = to }); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Engine.Draw(new Drawing { Kind = "wirecube", Color = color, From = center, To = size }); }
		public static void DrawWireSphere(Vector3 center, float radius) { Engine.Draw(new Drawing { Kind = "wiresphere", Color = color, From = center, To = new Vector3(radius, radius, radius) }); }
	}

	/// <summary>Rects are in pixels from the top left corner of the screen.</summary>
	public static class GUI
	{
		public static int depth;
		internal static bool clickUsed;

		public static void Box(Rect position, string text, GUIStyle style) { Engine.Draw(new Drawing { Kind = "box", Rect = position, Text = text, Style = style }); }

		/// <summary>True in the frame that a left click lands inside the rect; the first button to take the click uses it up.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Engine.Draw(new Drawing { Kind = "button", Rect = position, Text = text, Style = style });
			Vector3 mouse = Input.mousePosition;
			bool clicked = !clickUsed && Input.GetMouseButtonDown(0) && position.Contains(new Vector3(mouse.x, Screen.height - mouse.y, 0));
			clickUsed |= clicked;
			return clicked;
		}
	}

	/// <summary>Boxes only (see Collider); triggers are hit too, layer 2 (Ignore Raycast) is not by default.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>A collider that contains the origin is not reported.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit { distance = Mathf.Infinity };
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			foreach (Collider c in Colliders(layerMask))
			{
				Vector3 min, max;
				Bounds(c, out min, out max);
				float near = 0, far = maxDistance;
				bool inside = true, miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					inside &= origin[i] > min[i] && origin[i] < max[i];
					if (Math.Abs(d[i]) < 1e-9f) { miss = origin[i] < min[i] || origin[i] > max[i]; continue; }
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (!miss && !inside && near < hitInfo.distance)
					hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// Sweeps a sphere along the ray. A collider that the sphere already overlaps (or touches) where
		/// it starts is not reported; touching one on the way is not a hit.
		/// </summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit { distance = Mathf.Infinity };
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			float length = Math.Min(maxDistance, 10000);
			foreach (Collider c in Colliders(layerMask))
			{
				Vector3 min, max;
				Bounds(c, out min, out max);
				Func<float, float> gap = t => Vector3.Distance(origin + d * t, Closest(origin + d * t, min, max)) - radius;
				if (gap(0) <= 1e-4f) continue;
				// The gap is convex along the sweep: find its lowest point, then the first contact before it.
				float lo = 0, hi = length;
				for (int i = 0; i < 100; i++)
				{
					float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
					if (gap(m1) < gap(m2)) hi = m2; else lo = m1;
				}
				if (gap(lo) >= -1e-4f) continue;
				float a = 0, b = lo;
				for (int i = 0; i < 60; i++)
				{
					float m = (a + b) / 2;
					if (gap(m) > 0) a = m; else b = m;
				}
				if (b < hitInfo.distance)
					hitInfo = new RaycastHit { point = Closest(origin + d * b, min, max), distance = b, collider = c };
			}
			return hitInfo.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);
		}

		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		internal static void Bounds(Collider c, out Vector3 min, out Vector3 max)
		{
			Vector3 s = c.transform.localScale;
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
			min = c.transform.position - half;
			max = c.transform.position + half;
		}

		static Vector3 Closest(Vector3 p, Vector3 min, Vector3 max)
		{
			return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
		}
	}
}
