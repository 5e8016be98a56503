// The example: builds a scene in code on the engine stand-in, then reads commands from stdin, runs
// frames and prints the Debug.Log lines and, on `screen`, what the frame shows.
//   dotnet run --project example -- menu|game|heap|pathfinding [Grid|AGrid|Line]
// Commands: frames N | click X Y | rclick X Y | mouse X Y | key K N | walk X Z | screen
//           | cycle | smoothing Mean|LOS|MeanLOS|None | cluster on|off     (X Y in screen pixels)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;

public static class Program
{
	static int logged;

	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Load(args.Length > 0 ? args[0] : "menu", args.Length > 1 ? args[1] : "Grid");
		Console.WriteLine("scene " + string.Join(" ", args) + "; commands from stdin");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Execute(line, Console.Out);
		if (Engine.QuitRequested) Console.WriteLine("quit");
	}

	/// <summary>Runs one command line, then prints the log lines it caused.</summary>
	public static void Execute(string line, TextWriter output)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Func<int, float> number = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w.Length > 0 ? w[0] : "")
		{
			case "frames": Engine.Frames((int)number(1)); break;
			case "mouse": Engine.MouseAt(number(1), number(2)); Engine.Frame(); break;
			case "click": Engine.MouseAt(number(1), number(2)); Engine.Press(0); Engine.Frames(2); break;
			case "rclick": Engine.MouseAt(number(1), number(2)); Engine.Press(1); Engine.Frame(); break;
			case "key":
				Engine.HoldKey(w[1], true);
				Engine.Frames((int)number(2));
				Engine.HoldKey(w[1], false);
				break;
			case "walk":
				Scenes.Player.transform.position = new Vector3(number(1), Scenes.Player.transform.position.y, number(2));
				Engine.Frame();
				break;
			case "cycle": Scenes.Generator.StartCoroutine(Scenes.Generator.CycleNode()); break;
			case "smoothing": Scenes.Generator.GetComponent<PathFinderC>().pathSmoothing = Enum.Parse<_PathSmoothing>(w[1]); break;
			case "cluster": Scenes.Generator.GetComponent<PathFinderC>().searchToNearestCluster = w[1] == "on"; break;
			case "screen": Screen(output); break;
			case "": break;
			default: output.WriteLine("unknown command: " + line); break;
		}
		for (; logged < Engine.Log.Count; logged++)
			output.WriteLine(Engine.Log[logged]);
	}

	/// <summary>
	/// Where a click reaches the button, in mouse pixels: its middle, or the middle of its bottom
	/// edge where a button drawn before it covers the middle.
	/// </summary>
	public static Vector3 ClickPoint(Drawing button)
	{
		Rect r = button.Rect;
		Vector3 middle = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
		if (Engine.Drawn.TakeWhile(d => d != button).Any(d => d.Kind == "button" && d.Rect.Contains(middle))) middle.y = r.y + r.height - 2;
		return new Vector3(middle.x, UnityEngine.Screen.height - middle.y, 0);
	}

	/// <summary>What the frame shows: GUI, objects that show something, and the drawings.</summary>
	public static void Screen(TextWriter output)
	{
		output.WriteLine("-- screen, frame " + Engine.FrameCount + ", level time " + Time.timeSinceLevelLoad.ToString("0.00"));
		foreach (Drawing d in Engine.Drawn.Where(d => d.Kind == "box" || d.Kind == "button"))
		{
			Texture2D background = d.Style == null ? null : d.Style.normal.background;
			Rect r = d.Rect;
			Vector3 click = ClickPoint(d);
			output.WriteLine("gui " + d.Kind + " \"" + d.Text + "\" at " + r + (d.Style == null || d.Style.name == "" ? "" : " style " + d.Style.name)
				+ (background == null ? "" : " image " + background.name)
				+ (d.Kind == "button" ? " click " + click.x.ToString("0") + " " + click.y.ToString("0") : ""));
		}
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			List<string> shown = new List<string>();
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null) shown.Add("color " + renderer.material.color + " shader " + renderer.material.shader);
			Animation animation = go.GetComponent<Animation>();
			if (animation != null) shown.Add("animation " + (animation.IsPlaying("idle") ? "idle" : animation.IsPlaying("walk") ? "walk" : animation.IsPlaying("run") ? "run" : "none"));
			ParticleEmitter emitter = go.GetComponent<ParticleEmitter>();
			if (emitter != null) shown.Add("emit " + emitter.emit);
			AudioSource audio = go.GetComponent<AudioSource>();
			if (audio != null && audio.isPlaying) shown.Add("playing " + audio.clip + " " + audio.time.ToString("0.00") + "/" + audio.clip.length);
			ThirdPersonCamera view = go.GetComponent<ThirdPersonCamera>();
			if (view != null) shown.Add("control " + (go.GetComponent<ThirdPersonController>().enabled ? "on" : "off") + ", camera distance " + view.distance + " height " + view.height + " lag " + view.angularSmoothLag + " speed " + view.angularMaxSpeed);
			if (go.GetComponent<Camera>() != null) shown.Add("camera");
			Vector3 heading = go.transform.rotation * Vector3.forward;
			if (go.GetComponent<RTSUnit1>() != null) shown.Add("heading " + (Math.Atan2(heading.x, heading.z) * 180 / Math.PI).ToString("0"));
			if (shown.Count > 0) output.WriteLine(go.name + " at " + go.transform.position + ": " + string.Join(", ", shown));
		}
		foreach (Drawing d in Engine.Drawn.Where(d => d.Source == "RTSUnit1"))
			output.WriteLine("path line " + d.From + " -> " + d.To);
		foreach (var group in Engine.Drawn.Where(d => d.Source != "RTSUnit1" && d.Kind != "box" && d.Kind != "button").GroupBy(d => d.Source + " " + d.Kind + " " + d.Color))
			output.WriteLine(group.Key + " x" + group.Count());
	}
}
