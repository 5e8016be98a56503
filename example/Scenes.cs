// The scenes of the example, built in code as the editor would have laid them out. The main camera
// looks down on world x 0..40, z 0..30 at 20 pixels a unit, so screen pixel (X, Y) is world (X/20, Y/20).
using System;
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>
/// Builds each scene from plain GameObjects, which add themselves to the engine's object list as
/// they are made, so the order of creation here is also the order in which their scripts update
/// each frame. Player is set only by the game scene and Generator only by the pathfinding scene;
/// Load leaves both as they were, so each keeps the last value any scene gave it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each pathfinding block goes on this layer, and the generator's mask is 1 &lt;&lt; 8 = 256,
	/// so only objects on layer 8 match it.
	/// </summary>
	public const int WalkableLayer = 8;
	public static GameObject Player;
	public static NodeGeneratorC Generator;

	/// <summary>Starts a scene; levels 0 and 1 are the menu and the game, also for Application.LoadLevel.</summary>
	public static void Load(string scene, string graph = "Grid")
	{
		// Level 0 rebuilds the menu and any other level rebuilds the game with the same graph
		// name; the engine clears the scene before calling this, so a LoadLevel(1) from the menu
		// swaps in the game.
		Engine.LevelLoader = level => Build(level == 0 ? "menu" : "game", graph);
		Engine.QuitRequested = false;
		// Clearing first keeps a second Load from stacking a scene on the last one. Clear resets
		// the level time but leaves Time.time, FrameCount and the log running.
		Engine.Clear();
		Build(scene, graph);
	}

	static void Build(string scene, string graph)
	{
		switch (scene)
		{
			case "menu": Menu(); break;
			case "game": Game(); break;
			case "heap": Make("Heap", Vector3.zero).AddComponent<BinaryHeap>(); break;
			// Enum.Parse is case-sensitive and throws on an unknown name, so "grid" fails where
			// "Grid" works.
			case "pathfinding": Pathfinding(Enum.Parse<_GraphType>(graph)); break;
			default: throw new ArgumentException("unknown scene " + scene);
		}
	}

	static GameObject Make(string name, Vector3 position, Vector3? scale = null, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.localScale = scale ?? new Vector3(1, 1, 1);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Solid(string name, Vector3 position, Vector3 scale, bool trigger = false)
	{
		GameObject go = Make(name, position, scale);
		// The box's centre is the position and its size the scale; a trigger box only sees bodies
		// that carry a Rigidbody.
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	static GameObject Shown(string name, Vector3 position, bool active = true, GameObject parent = null)
	{
		GameObject go = Make(name, position, null, parent);
		go.AddComponent<Renderer>();
		// An inactive object is left out of the screen listing, and its held-back Awakes run when
		// it is switched on.
		go.SetActive(active);
		return go;
	}

	static void MainCamera()
	{
		// Camera.main is the first active object with a Camera, so every scene makes this one
		// first. The ray offsets from (20, 15) by half the screen size, so the screen's middle
		// looks at world (20, 15).
		Make("Main Camera", new Vector3(20, 50, 15)).AddComponent<Camera>().orthographicSize = 15;
	}

	static AudioSource Audio(GameObject go, string clip, float length)
	{
		AudioSource audio = go.AddComponent<AudioSource>();
		audio.clip = new AudioClip(clip, length);
		return audio;
	}

	static Animation Animated(GameObject go)
	{
		Animation animation = go.AddComponent<Animation>();
		// Starting on "idle" makes IsPlaying("idle") true before any script picks a clip.
		animation.CrossFade("idle");
		return animation;
	}

	// Ground x 0..20 with a wall x 9..11 from z 0 to 14, and an island x 23..30 beyond a gap.
	static void Pathfinding(_GraphType graphType)
	{
		MainCamera();
		// Ground spans x 0..20, z 0..20 with its top at y 0; Island spans x 23..30; Wall spans x
		// 9..11, z 0..14, y 0..3.
		foreach (GameObject block in new[] {
			Solid("Ground", new Vector3(10, -0.5f, 10), new Vector3(20, 1, 20)),
			Solid("Island", new Vector3(26.5f, -0.5f, 10), new Vector3(7, 1, 20)),
			Solid("Wall", new Vector3(10, 1.5f, 7), new Vector3(2, 3, 14)) })
			block.layer = WalkableLayer;

		GameObject pathfinding = Make("Pathfinding", Vector3.zero);
		Generator = pathfinding.AddComponent<NodeGeneratorC>();
		Generator.graphType = graphType;
		Generator.area = new Area(0, 0, 30, 20);
		Generator.walkableLayer = 1 << WalkableLayer;
		Generator.showGizmo = true;
		if (graphType == _GraphType.Line)
		{
			GameObject waypoints = Make("waypoint", Vector3.zero);
			// The children enumerate in the order they are parented, so the waypoints run (3,3),
			// (3,17), (10,17), (17,17), (17,3).
			foreach (Vector3 p in new[] { new Vector3(3, 1, 3), new Vector3(3, 1, 17), new Vector3(10, 1, 17), new Vector3(17, 1, 17), new Vector3(17, 1, 3) })
				Make("Waypoint", p, null, waypoints);
			Generator.waypoint = waypoints.transform;
		}
		// The finder is looked up, not added: it is expected to be on this object once the
		// generator has been added.
		PathFinderC finder = pathfinding.GetComponent<PathFinderC>();
		finder.showDebugMessage = true;
		finder.searchLimitPerFrame = 50;
		Unit("Unit 1", new Vector3(3, 0.5f, 3));
		Unit("Unit 2", new Vector3(3, 0.5f, 8));
		// Load does not reset GizmosOn, so each scene sets it; menu and game switch it off again.
		Engine.GizmosOn = true;
	}

	// Awake reads the clips, so the unit wakes once they are set, as a scene's unit does.
	static void Unit(string name, Vector3 position)
	{
		GameObject unit = Make(name, position);
		// Inactive, so AddComponent holds back RTSUnit1's Awake until SetActive(true) below.
		unit.SetActive(false);
		Animated(unit);
		RTSUnit1 rts = unit.AddComponent<RTSUnit1>();
		rts.idleAnimation = new AnimationClip { name = "idle" };
		rts.walkAnimation = new AnimationClip { name = "walk" };
		rts.runAnimation = new AnimationClip { name = "run" };
		rts.showGizmo = true;
		unit.SetActive(true);
	}

	static TextMenu Entry(string name, float x, float z, bool active = true)
	{
		// A 6 by 2 box at y 1; "Jouer" at (5, 25) covers x 2..8, z 24..26, which is screen pixels
		// X 40..160, Y 480..520.
		GameObject entry = Solid(name, new Vector3(x, 1, z), new Vector3(6, 1, 2));
		// The entry is still active here, so TextMenu's Awake runs inside AddComponent, before
		// texte is set.
		TextMenu menu = entry.AddComponent<TextMenu>();
		// The text child has no collider, so the mouse ray meets the entry's box and the text is
		// hidden with its parent.
		menu.texte = Shown(name + " text", entry.transform.position, true, entry);
		menu.texte.renderer.material.color = Color.black;
		entry.SetActive(active);
		return menu;
	}

	static void Menu()
	{
		MainCamera();
		Engine.GizmosOn = false;
		TextMenu jouer = Entry("Jouer", 5, 25);
		jouer.isJouer = true;
		TextMenu[][] sections = {
			Section("Instructions", 21), Section("Genese", 17), Section("Biblio", 13) };
		// Each chained assignment sets three flags: the section's entry, its next entry and its
		// prev entry.
		sections[0][0].isInstru = sections[0][1].isInstruNext = sections[0][2].isInstruPrev = true;
		sections[1][0].isGenese = sections[1][1].isGeneseNext = sections[1][2].isGenesePrev = true;
		sections[2][0].isBiblio = sections[2][1].isBiblioNext = sections[2][2].isBiblioPrev = true;
		// The array holds the three sections' entry objects, and every entry, "Jouer" included,
		// gets that same array.
		GameObject[] pages = sections.Select(s => s[0].gameObject).ToArray();
		foreach (TextMenu menu in sections.SelectMany(s => s).Append(jouer)) menu.pages = pages;
		jouer.page1 = Shown("Chargement 1", new Vector3(25, 0, 15), false);
		jouer.page2 = Shown("Chargement 2", new Vector3(25, 0, 15), false);
		Entry("Quitter", 5, 9).isQuit = true;
	}

	// A section's entry, its next and prev entries, and its two pages, hidden at first.
	static TextMenu[] Section(string name, float z)
	{
		// The next and prev entries of all three sections share the positions (35, 3) and (15, 3),
		// and start hidden.
		TextMenu[] menus = { Entry(name, 5, z), Entry(name + " next", 35, 3, false), Entry(name + " prev", 15, 3, false) };
		GameObject page1 = Shown(name + " page 1", new Vector3(25, 0, 15), false);
		GameObject page2 = Shown(name + " page 2", new Vector3(25, 0, 15), false);
		foreach (TextMenu menu in menus)
		{
			menu.page1 = page1;
			menu.page2 = page2;
			menu.next = menus[1].gameObject;
			menu.prev = menus[2].gameObject;
		}
		return menus;
	}

	static void Game()
	{
		MainCamera();
		Engine.GizmosOn = false;
		GameObject gui = Make("GUI", Vector3.zero), code = Make("code", Vector3.zero);
		GUI_Intreface bar = gui.AddComponent<GUI_Intreface>();
		// Each public GUIStyle field gets its own style named after the field, which the screen
		// listing prints; the bar's Awake has already run by then.
		foreach (var field in typeof(GUI_Intreface).GetFields().Where(f => f.FieldType == typeof(GUIStyle)))
			field.SetValue(bar, new GUIStyle { name = field.Name });
		bar.hauteurJauge = 0.02f;
		bar.CailloisKOn = 0.2f;
		bar.CailloisKOff = 0.4f;
		bar.texturePage1 = new Texture2D(1, 1) { name = "Caillois page 1" };
		bar.texturePage2 = new Texture2D(1, 1) { name = "Caillois page 2" };
		bar.ImgCaillois.normal.background = bar.texturePage1;

		// The Rigidbody lets the trigger boxes see the player; "walk 2 27" puts its box at x
		// 1.5..2.5, z 26.5..27.5 inside the Teleport box at x 1..3, z 26..28.
		Player = Solid("Player", new Vector3(2, 1, 2), new Vector3(1, 2, 1));
		Player.AddComponent<Rigidbody>();
		Player.AddComponent<Renderer>();
		// The screen listing reads this controller's enabled flag wherever a ThirdPersonCamera is
		// found.
		Player.AddComponent<ThirdPersonController>();
		Player.AddComponent<ThirdPersonCamera>();

		GameObject illustrations = Make("Illustrations", Vector3.zero);
		OnTimingSetActive timing = illustrations.AddComponent<OnTimingSetActive>();
		timing.objets = Enumerable.Range(0, 24).Select(i => Shown("Illustration " + i, new Vector3(20, 0, 25), false)).ToArray();
		// Two values per illustration, cycling 1/7 up to 6/7: i = 0 gives about 0.14, i = 5 about
		// 0.86, and i = 6 starts again at 1/7.
		timing.timingOnOff = Enumerable.Range(0, 48).Select(i => (i % 6 + 1) / 7f).ToArray();

		// The zones update before the comments, so a playing comment has the last word on the gauge.
		GameObject comments = Make("Comments KRIEGSPIEL", Vector3.zero);
		TriggerAudio[] zones = {
			Zone("KRIEGSPIEL", 10, 30, comments, gui, code, illustrations),
			Zone("STATISTIQUES", 30, 10, Make("Comments STATISTIQUES", Vector3.zero), gui, code, illustrations) };
		// The comments stand taller than the zone, so the mouse ray meets them first.

		OnclickComment[] clicks = new OnclickComment[2];
		for (int i = 0; i < 2; i++)
		{
			// Comment 1 spans x 6..8, z 17..19 inside the KRIEGSPIEL zone's x 5..15, around screen
			// pixel (140, 360).
			GameObject comment = Solid("Comment " + (i + 1), new Vector3(7 + 6 * i, 2, 18), new Vector3(2, 4, 2));
			comment.transform.parent = comments.transform;
			clicks[i] = comment.AddComponent<OnclickComment>();
			// The comment object holds an 8-second AudioSource, and the same clip is also the
			// click's sound.
			clicks[i].sound = Audio(comment, "comment " + (i + 1), 8).clip;
			clicks[i].menuMid = gui;
			clicks[i].code = code;
			clicks[i].textBiblio = new GUIStyle { name = "textBiblio" };
			clicks[i].cubeCommentaire = Shown("Cube " + (i + 1), new Vector3(7 + 6 * i, 5, 21));
			clicks[i].limteBas = 3;
		}
		GameObject[] commentObjects = clicks.Select(c => c.gameObject).ToArray();
		foreach (OnclickComment click in clicks) click.CommentaireZone = commentObjects;
		// Only the first zone owns the comments; the second gets an empty array rather than null.
		zones[0].CommentaireZone = commentObjects;
		zones[1].CommentaireZone = new GameObject[0];
		bar.ZoneAudio = zones.Select(z => z.gameObject).ToArray();
		bar.code = code;

		JaugeSon gauge = code.AddComponent<JaugeSon>();
		gauge.ZoneAudio = bar.ZoneAudio;
		gauge.CommentaireZone = commentObjects;
		gauge.lageurZone = bar.lageurZone;
		gauge.hauteurZoneMid = bar.hauteurZoneMid;
		gauge.hauteurJauge = bar.hauteurJauge;
		// The 3-second clip sits on the code object, where its scripts reach it through their
		// audio property.
		Audio(code, "AppuyezSurLecture", 3);
		code.AddComponent<IfLectureNeverPressed>();
		Statistique stats = code.AddComponent<Statistique>();
		stats.guiInterface = gui;
		stats.nbZoneTotal = 16;
		stats.nbCommentTotale = 64;

		// A row of trigger boxes along z 27, each with what it acts on just behind it.
		OnTriggerTeleport teleport = Solid("Teleport", new Vector3(2, 1.5f, 27), new Vector3(2, 3, 2), true).AddComponent<OnTriggerTeleport>();
		teleport.perso = Player;
		teleport.destination = Make("Teleport destination", new Vector3(38, 1, 22)).transform;
		teleport.destinationCam = Make("Teleport camera", new Vector3(30, 50, 20)).transform;
		teleport.particules = Shown("Teleport particles", new Vector3(2, 0, 29.5f));
		OnTriggerTransparent transparent = Solid("Transparent", new Vector3(8, 1.5f, 27), new Vector3(2, 3, 2), true).AddComponent<OnTriggerTransparent>();
		transparent.MeshACacher = Shown("Hidden mesh", new Vector3(8, 1.5f, 29.5f));
		// Both particle objects start hidden, each 2.5 units behind its trigger box at z 27.
		Solid("Particles on", new Vector3(14, 1.5f, 27), new Vector3(2, 3, 2), true).AddComponent<OntriggerSetActive>().particules = Shown("Particles A", new Vector3(14, 0, 29.5f), false);
		Solid("Particles inside", new Vector3(20, 1.5f, 27), new Vector3(2, 3, 2), true).AddComponent<OnTriggerSetActiveAndOut>().particules = Shown("Particles B", new Vector3(20, 0, 29.5f), false);
		GameObject mirror = Shown("Mirror", new Vector3(26, 1, 29.5f));
		Animated(mirror);
		mirror.AddComponent<AnimMirror>();
		Solid("Mirror switch", new Vector3(26, 1.5f, 27), new Vector3(2, 3, 2), true).AddComponent<SetActiveMirror>().Perso = mirror;
		ChangeCam change = Solid("Camera change", new Vector3(32, 1.5f, 27), new Vector3(2, 3, 2), true).AddComponent<ChangeCam>();
		change.perso = Player;
		// The camera-change trigger's Cube is its own object.
		change.Cube = change.gameObject;

		GameObject fountain = Shown("Fountain", new Vector3(36, 0, 8));
		fountain.AddComponent<ParticleEmitter>();
		Animation_Emit emit = fountain.AddComponent<Animation_Emit>();
		emit.fontaine = fountain;
		emit.limit1 = 50;
		emit.limit2 = 100;
		emit.limit3 = 150;
		emit.limit4 = 200;
		GameObject marker = Shown("Marker", new Vector3(2, 0.1f, 7));
		CarreCam carre = marker.AddComponent<CarreCam>();
		carre.carreCam = marker;
		carre.perso = Player;
	}

	// A narration zone: a trigger box x-5..x+5, z 10..20, with its narration, comment group and markers.
	static TriggerAudio Zone(string title, float x, float length, GameObject comments, GameObject gui, GameObject code, GameObject illustrations)
	{
		// A 10 by 3 by 10 trigger centred at (x, 1.5, 15), so KRIEGSPIEL at x 10 covers x 5..15, z
		// 10..20; the narration clip lasts length seconds.
		GameObject zone = Solid("Zone " + title, new Vector3(x, 1.5f, 15), new Vector3(10, 3, 10), true);
		Audio(zone, title + " narration", length);
		TriggerAudio narration = zone.AddComponent<TriggerAudio>();
		narration.titre = title;
		narration.menuMid = gui;
		narration.code = code;
		narration.illustration = illustrations;
		narration.comment = comments;
		narration.ligneCommentaire = Shown("Comment line " + title, new Vector3(x, 0, 11));
		narration.zoneVisitee = Shown("Visited " + title, new Vector3(x, 0, 21), false);
		return narration;
	}
}
