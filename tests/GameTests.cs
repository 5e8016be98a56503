/*
 * Drives the menu and game scenes with the Play helper's scripted commands (mouse moves, clicks,
 * walks to a point, held keys, runs of frames) and then checks the named objects' state, the
 * sounds and the drawn screen text. Every test opens with Play.Start, either directly or through
 * StartInZone. The helpers below look objects up by name each time they are read. Frame counts are
 * timed at Time.deltaTime's starting value of 0.02 s, so 50 frames stand for one second.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The game scene: zone KRIEGSPIEL x 5..15, z 10..20 (30 s narration) with comments at (7, 18) and
// (13, 18); zone STATISTIQUES x 25..35 (10 s); a row of trigger boxes along z 27.
public class GameTests
{
	/// <summary>
	/// This is a getter, so each read looks the source up again and follows whichever scene was
	/// started last.
	/// </summary>
	static AudioSource Narration { get { return Play.Get<AudioSource>("Zone KRIEGSPIEL"); } }
	static Statistique Stats { get { return Play.Get<Statistique>("code"); } }
	/// <summary>
	/// If Play.Find gives null for a name, reading activeInHierarchy throws. A misspelt name
	/// therefore fails the test instead of reading as hidden.
	/// </summary>
	static bool Shown(string name) { return Play.Find(name).activeInHierarchy; }

	static void StartInZone()
	{
		Play.Start("game");
		// The point (10, 15) lies inside KRIEGSPIEL. One frame runs between arriving there and
		// pressing Lecture.
		Play.Run("walk 10 15", "frames 1");
		Play.Click("Lecture");
	}

	[Fact]
	public void MenuHighlightsEntriesTurnsSectionPagesAndStartsOrQuits()
	{
		Play.Start("menu");
		Play.Run("mouse 100 420");
		Assert.Equal(Color.red, Play.Get<Renderer>("Instructions text").material.color);
		Play.Run("mouse 100 340");
		Assert.Equal(Color.black, Play.Get<Renderer>("Instructions text").material.color);
		Assert.Equal(Color.red, Play.Get<Renderer>("Genese text").material.color);

		// Clicking 700 60 turns to the next page and 300 60 turns back. Opening a second section
		// hides the first section's page and arrow.
		Play.Run("click 100 420");
		Assert.True(Shown("Instructions page 1") && Shown("Instructions next"));
		Assert.False(Shown("Instructions page 2") || Shown("Instructions prev"));
		Play.Run("click 700 60");
		Assert.True(Shown("Instructions page 2") && Shown("Instructions prev"));
		Assert.False(Shown("Instructions page 1") || Shown("Instructions next"));
		Play.Run("click 300 60");
		Assert.True(Shown("Instructions page 1") && Shown("Instructions next"));
		Play.Run("click 100 340");
		Assert.True(Shown("Genese page 1") && Shown("Genese next"));
		Assert.False(Shown("Instructions page 1") || Shown("Instructions next"));

		Play.Run("click 100 500");
		Assert.NotNull(Play.Get<GUI_Intreface>("GUI"));
		// The menu is started again because the previous click left the game scene loaded.
		Play.Start("menu");
		Play.Run("click 100 180");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void NarrationZoneShowsItsTitlePlaysPausesRewindsAndCountsOnce()
	{
		Play.Start("game");
		Play.Run("walk 30 15", "frames 1");
		Assert.Contains("\"STATISTIQUES\" at (x:0, y:0, width:800, height:150) style grosTitre", Play.Screen());
		// 500 frames are 10 s, the length of this zone's narration. By then no grosTitre title box
		// is drawn.
		Play.Run("frames 500");
		Assert.DoesNotContain("style grosTitre", Play.Screen());

		Play.Run("walk 10 15", "frames 1");
		Play.Click("Lecture");
		// 150 frames are 3 s. No frame runs while the player is at (2, 2), and the time still
		// reads about 3 s. Leaving and re-entering within the same run of commands therefore
		// neither rewinds nor restarts the narration.
		Play.Run("frames 150", "walk 2 2", "walk 10 15", "frames 2");
		Assert.InRange(Narration.time, 3, 3.2);
		Play.Run("frames 250");
		Assert.True(Narration.isPlaying);
		// The GUI's sound value is the fraction played of the 30 s narration. About 402 frames, or
		// 8.04 s, give roughly 0.268.
		Assert.Equal(Narration.time / 30, Play.Get<GUI_Intreface>("GUI").sound, 2);
		Play.Run("walk 2 2", "frames 10");
		Assert.False(Narration.isPlaying);
		float left = Narration.time;
		Play.Run("walk 10 15", "frames 2");
		Assert.True(Narration.isPlaying);
		// Here 10 frames pass outside the zone, and resuming sets the narration back 5 s. The two
		// frames after re-entry add 0.04 s, so the time reads about left - 4.96.
		Assert.InRange(Narration.time, left - 5, left - 4.9f);

		// Resumed near 3 s, the narration is carried past its 30 s end by 1400 frames (28 s). It
		// then rests at time 0 with the visited marker shown.
		Play.Run("frames 1400");
		Assert.False(Narration.isPlaying);
		Assert.Equal(0, Narration.time);
		Assert.True(Shown("Visited KRIEGSPIEL"));
		Play.Click("Lecture");
		Play.Run("frames 10");
		Assert.True(Narration.isPlaying);
		// Playing the zone again after its end leaves the visit count at 1.
		Assert.Equal(1, Stats.nbZoneVisite);
	}

	[Fact]
	public void GuiBarPausesShowsCommentsAndCailloisAndAsksBeforeQuitting()
	{
		StartInZone();
		Play.Run("frames 50");
		Assert.DoesNotContain("style ShowCaillois", Play.Screen());
		Play.Click("Pause");
		Assert.False(Narration.isPlaying);
		Play.Click("Commentaires");
		Assert.True(Shown("Comments KRIEGSPIEL") && Shown("Comment line KRIEGSPIEL"));
		Play.Click("Lecture");
		// Resuming and running 300 frames (6 s) hides the comment panel and brings the
		// ShowCaillois button. That button was not there after the first second.
		Play.Run("frames 300");
		Assert.False(Shown("Comments KRIEGSPIEL"));
		Assert.True(Narration.isPlaying);
		Assert.Contains("style ShowCaillois", Play.Screen());

		Play.Click("Caillois");
		Play.Run("frames 20");
		Assert.False(Narration.isPlaying);
		// Opening Caillois pauses the narration and shows page 1. The arrows turn pages, and X
		// closes the view and resumes playing.
		Assert.Contains("style ImgCaillois image Caillois page 1", Play.Screen());
		Play.Click(">");
		Assert.Contains("image Caillois page 2", Play.Screen());
		Play.Click("<");
		Assert.Contains("image Caillois page 1", Play.Screen());
		Play.Click("X");
		Assert.DoesNotContain("style ImgCaillois", Play.Screen());
		Assert.True(Narration.isPlaying);
		Assert.Equal(1, Stats.nbCaillois);
		Play.Click("Caillois");
		Play.Run("frames 5");
		// Every press of Caillois adds one to nbCaillois, including a second press after closing.
		Assert.Equal(2, Stats.nbCaillois);

		Play.Click("Quitter");
		// Quitter asks for confirmation first. Answering non only removes the prompt, while oui
		// goes back to the menu, where Jouer carries a TextMenu.
		Play.Click("non");
		Assert.DoesNotContain("\"oui\"", Play.Screen());
		Play.Click("Quitter");
		Play.Click("oui");
		Assert.NotNull(Play.Get<TextMenu>("Jouer"));
	}

	[Fact]
	public void GaugeClickSeeksTheNarrationOrThePlayingComment()
	{
		StartInZone();
		// 15 s is half of the 30 s narration. The range allows for the frame in which the click is
		// handled.
		Play.Run("frames 10", "click 520 84");
		Assert.InRange(Narration.time, 15, 15.1);

		Play.Click("Commentaires");
		// The same gauge point seeks the comment that is playing, not the narration.
		Play.Run("click 140 360", "frames 10", "click 520 84");
		Assert.InRange(Play.Get<AudioSource>("Comment 1").time, 4, 4.1);
	}

	[Fact]
	public void CommentPlaysAloneLowersItsCubeOnceShowsItsSourceAndCountsOnce()
	{
		StartInZone();
		Play.Click("Commentaires");
		// The click at 140 360 starts Comment 1. After 100 frames (2 s), Cube 1 has been lowered
		// to a height between 2.9 and 3.
		Play.Run("click 140 360", "frames 100");
		Assert.True(Play.Get<AudioSource>("Comment 1").isPlaying);
		Assert.Contains("Pomf & Tudd", Play.Screen());
		float lowered = Play.Find("Cube 1").transform.position.y;
		Assert.InRange(lowered, 2.9f, 3);

		// Starting Comment 2 stops Comment 1, so only one comment plays at a time.
		Play.Run("click 260 360");
		Assert.False(Play.Get<AudioSource>("Comment 1").isPlaying);
		Assert.True(Play.Get<AudioSource>("Comment 2").isPlaying);
		Play.Run("frames 500", "click 140 360", "frames 100");
		Assert.True(Play.Get<AudioSource>("Comment 1").isPlaying);
		Assert.Equal(lowered, Play.Find("Cube 1").transform.position.y);
		// Comment 1 is replayed and its cube does not move again. The count is 2 because two
		// different comments were played, though there were three plays in all.
		Assert.Equal(2, Stats.nbCommentEcoute);
		Play.Run("frames 400");
		// 400 frames (8 s) later, the source line of the comment is no longer drawn.
		Assert.DoesNotContain("Pomf & Tudd", Play.Screen());
	}

	[Fact]
	public void StatisticsPanelShowsTimeZonesCommentsAndCailloisCalls()
	{
		StartInZone();
		Play.Click("Caillois");
		Play.Click("X");
		Play.Click("Commentaires");
		// 3000 frames are 60 s, enough for the minutes part of Temps joué to read 1. The walk to x
		// 30 then enters STATISTIQUES, whose panel lists the totals.
		Play.Run("click 140 360", "frames 3000", "walk 30 15", "frames 200");
		float t = Time.timeSinceLevelLoad;
		string screen = Play.Screen();
		// The minutes and seconds are not padded with zeros. For example, t = 64.02 s gives "1 :
		// 4".
		Assert.Contains("\" Temps joué : " + Mathf.FloorToInt(t / 60) + " : " + Mathf.FloorToInt(t % 60) + "\"", screen);
		Assert.Contains("\" Temps joué : 1 : ", screen);
		// Two zones have been entered, KRIEGSPIEL and then STATISTIQUES, out of 16.
		Assert.Contains("\" Zones explorées : 2/16\"", screen);
		Assert.Contains("\" Commentaires Activés : 1/69\"", screen);
		Assert.Contains("\" Appels à Caillois : 1\"", screen);
		Play.Run("walk 2 2");
		// Leaving the zone hides the statistics panel.
		Assert.DoesNotContain("Temps joué", Play.Screen());
	}

	[Fact]
	public void IllustrationsShowAndHideAtTheirRatiosOfTheNarration()
	{
		StartInZone();
		// At 3 s, none of the 24 illustrations is shown. Illustration 15 shows by 5 s, it and 16
		// are hidden at 9 s, and 16 shows at 13 s. As shares of the 30 s narration, these times
		// are about 0.17, 0.3 and 0.43.
		Play.Run("frames 150");
		Assert.DoesNotContain(Enumerable.Range(0, 24), i => Shown("Illustration " + i));
		Play.Run("frames 100");
		Assert.True(Shown("Illustration 15"));
		Play.Run("frames 200");
		Assert.False(Shown("Illustration 15") || Shown("Illustration 16"));
		Play.Run("frames 200");
		Assert.True(Shown("Illustration 16"));
		Play.Run("walk 30 15", "frames 2");
		// Leaving the zone hides the illustration that was showing.
		Assert.False(Shown("Illustration 16"));
	}

	[Fact]
	public void LectureReminderPlaysAfterTenSecondsOnlyIfLectureWasNeverPressed()
	{
		Play.Start("game");
		// 480 frames are 9.6 s, and the reminder has not played. 30 more frames reach 10.2 s, and
		// it has.
		Play.Run("frames 480");
		Assert.False(Play.Get<AudioSource>("code").isPlaying);
		Play.Run("frames 30");
		Assert.True(Play.Get<AudioSource>("code").isPlaying);

		Play.Start("game");
		Play.Click("Lecture");
		// Once Lecture has been pressed, 12 s pass without the reminder.
		Play.Run("frames 600");
		Assert.False(Play.Get<AudioSource>("code").isPlaying);
	}

	[Fact]
	public void TeleportMovesPlayerAndCameraAndGivesControlBackAfterASecond()
	{
		Play.Start("game");
		// The trigger at (2, 27) moves the player and the camera at once and sets the camera
		// distance and height to 12 and 18.
		Play.Run("walk 2 27");
		Assert.Equal(new Vector3(38, 1, 22), Scenes.Player.transform.position);
		Assert.Equal(new Vector3(30, 50, 20), Camera.main.transform.position);
		Assert.False(Shown("Teleport particles"));
		ThirdPersonCamera view = Scenes.Player.GetComponent<ThirdPersonCamera>();
		Assert.Equal(new[] { 12f, 18f }, new[] { view.distance, view.height });
		// Control is still off after 45 frames (0.9 s) and back on after 55 frames (1.1 s).
		Play.Run("frames 45");
		Assert.False(Scenes.Player.GetComponent<ThirdPersonController>().enabled);
		Play.Run("frames 10");
		Assert.True(Scenes.Player.GetComponent<ThirdPersonController>().enabled);
		Assert.Equal(new[] { 0f, 0f }, new[] { view.angularSmoothLag, view.angularMaxSpeed });
	}

	[Fact]
	public void TransparencyFadesOutOnOneEntryAndBackOnTheNext()
	{
		Play.Start("game");
		Material mesh = Play.Get<Renderer>("Hidden mesh").material;
		Play.Run("walk 8 27", "frames 40");
		// 40 frames (0.8 s) after entering, the mesh is nearly clear and uses the transparent
		// shader. Walking out leaves it unchanged.
		Assert.InRange(mesh.color.a, 0.15f, 0.2f);
		Assert.Equal("Transparent/Diffuse", mesh.shader.name);
		Play.Run("walk 2 2", "frames 10");
		Assert.InRange(mesh.color.a, 0.15f, 0.2f);
		Play.Run("walk 8 27", "frames 60");
		// The next entry fades it back to opaque over 60 frames and restores the Diffuse shader.
		Assert.InRange(mesh.color.a, 1, 1.05f);
		Assert.Equal("Diffuse", mesh.shader.name);
	}

	[Fact]
	public void ParticlesShowOnEntryOrOnlyWhileInside()
	{
		Play.Start("game");
		Play.Run("walk 14 27", "walk 2 2");
		// Particles A stay shown after the player has left again. Particles B are shown only while
		// the player is inside their box.
		Assert.True(Shown("Particles A"));
		Play.Run("walk 20 27");
		Assert.True(Shown("Particles B"));
		Play.Run("walk 2 2");
		Assert.False(Shown("Particles B"));
	}

	[Fact]
	public void MirrorSwitchTogglesTheMirrorOnEachEntry()
	{
		Play.Start("game");
		Assert.False(Shown("Mirror"));
		// Each entry flips the mirror. The frame run before walking away lets the first entry be
		// handled.
		Play.Run("walk 26 27", "frames 1", "walk 2 2");
		Assert.True(Shown("Mirror"));
		Play.Run("walk 26 27", "frames 1");
		Assert.False(Shown("Mirror"));
	}

	[Fact]
	public void CameraChangeZoneSetsTheCameraValues()
	{
		Play.Start("game");
		Play.Run("walk 32 27");
		ThirdPersonCamera view = Scenes.Player.GetComponent<ThirdPersonCamera>();
		Assert.Equal(new[] { 0.4f, 270, 2, -0.5f }, new[] { view.angularSmoothLag, view.angularMaxSpeed, view.distance, view.height });
	}

	[Fact]
	public void MirrorRunsWithShiftWalksWithZqsdAndIdlesOtherwise()
	{
		Play.Start("game");
		Play.Run("walk 26 27", "frames 1");
		Animation mirror = Play.Get<Animation>("Mirror");
		// Input.GetKey(KeyCode) looks up the lowercased enum name. A KeyCode.LeftShift check
		// therefore matches the key held here under the name leftshift.
		Play.Run("key leftshift 2");
		Assert.True(mirror.IsPlaying("run"));
		Play.Run("key q 2");
		Assert.True(mirror.IsPlaying("walk"));
		Play.Run("frames 1");
		// One frame with no key held returns the mirror to idle.
		Assert.True(mirror.IsPlaying("idle"));
	}

	[Fact]
	public void FountainTurnsEmissionOffAndOnAtItsLimitsThenStartsOver()
	{
		Play.Start("game");
		ParticleEmitter fountain = Play.Get<ParticleEmitter>("Fountain");
		// Emission is still on at frame 48 and off at 49. After that it flips every 50 frames: on
		// at 99, off at 149, on at 199, off at 249.
		Play.Run("frames 48");
		Assert.True(fountain.emit);
		Play.Run("frames 1");
		Assert.False(fountain.emit);
		foreach (bool emit in new[] { true, false, true, false })
		{
			Play.Run("frames 50");
			Assert.Equal(emit, fountain.emit);
		}
	}

	[Fact]
	public void MarkerFollowsThePlayer()
	{
		Play.Start("game");
		Play.Run("walk 12 20");
		// The player at (12, 20) puts the marker 5 further along z, at a height of 0.1.
		Assert.Equal(new Vector3(12, 0.1f, 25), Play.Find("Marker").transform.position);
	}
}
