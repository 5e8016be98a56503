using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is one scene for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes and commands, as the example does, and reads what they show.</summary>
static class Play
{
	public static string Start(string scene, string graph = "Grid")
	{
		Scenes.Load(scene, graph);
		return Run("frames 1");
	}

	/// <summary>Runs example commands; what they print is returned, and no script may have thrown.</summary>
	public static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		int logged = Engine.Log.Count;
		foreach (string command in commands) Program.Execute(command, output);
		Assert.DoesNotContain(Engine.Log.Skip(logged), line => line.Contains("Exception"));
		return output.ToString();
	}

	public static string Screen() { return Run("screen"); }

	/// <summary>Clicks the GUI button with that text, as drawn in the last frame, where the example says.</summary>
	public static string Click(string button)
	{
		Vector3 point = Program.ClickPoint(Engine.Drawn.Last(d => d.Kind == "button" && d.Text == button));
		return Run("click " + point.x + " " + point.y);
	}

	/// <summary>A click on the ground at world x, z (20 pixels a unit).</summary>
	public static string ClickAt(float x, float z) { return Run("click " + x * 20 + " " + z * 20); }

	public static GameObject Find(string name) { return Engine.Objects.First(o => o.name == name); }

	public static T Get<T>(string name) where T : class { return Find(name).GetComponent<T>(); }
}
