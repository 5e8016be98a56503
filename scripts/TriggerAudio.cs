/*
 * Plays a zone's narration clip while a collider stays in its trigger and keeps the shared
 * GUI_Intreface title, progress and comment flags in step. Update reads the flags each frame:
 * lecture requests playback, on marks playing, commentOn switches to the comment view and pauses
 * the clip, and cailloisOn holds a pause set by pausePourCaillois. Leaving pauses the clip and
 * stops every listed comment clip. Reaching the end rewinds the clip and activates zoneVisitee.
 * The first playback counts a visited zone in Statistique.
 */
using System;
using UnityEngine;

[Serializable]
public class TriggerAudio : MonoBehaviour
{
	public GameObject[] CommentaireZone;

	public GameObject menuMid;

	public GameObject illustration;

	public GameObject zoneVisitee;

	public GameObject ligneCommentaire;

	public GameObject code;

	public AudioClip sound;

	public bool inside;

	public bool on;

	public bool commentOn;

	public GameObject comment;

	public bool cailloisOn;

	public bool vuOnce;

	public bool lecture;

	public string titre;

	private int cpt;

	public float soundRatio;

	public virtual void OnTriggerEnter()
	{
		// Re-entering rewinds 5 s when at least 6 s have played, so 42 s resumes at 37 s.
		if (audio.time >= 6)
		{
			audio.time -= 5;
		}
	}

	public virtual void OnTriggerStay()
	{
		inside = true;
	}

	public virtual void OnTriggerExit()
	{
		inside = false;
	}

	public virtual void Update()
	{
		if (!commentOn)
		{
			comment.SetActive(false);
			ligneCommentaire.SetActive(false);
		}
		if (commentOn)
		{
			comment.SetActive(true);
			ligneCommentaire.SetActive(true);
			audio.Pause();
			on = false;
		}
		if (inside)
		{
			// cpt counts frames spent inside; the big title stays shown until it reaches 500 and
			// is reset on leaving.
			cpt += 1;
			((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).setTitle(titre);
			((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).grosTitreGo = true;
			// For example, 30 s into a 120 s clip gives 0.25, which drives both the interface
			// progress and the illustration timing.
			soundRatio = audio.time / audio.clip.length;
			((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).soundTime(soundRatio);
			((OnTimingSetActive)illustration.GetComponent(typeof(OnTimingSetActive))).soundTime(soundRatio, titre);
			if (cpt >= 500)
			{
				((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).grosTitreGo = false;
			}
		}
		if (inside && !commentOn)
		{
			((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).commentaires = false;
		}
		if (inside && commentOn)
		{
			((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).commentaires = true;
		}
		// When the clip ends (it stopped while on): rewind, stop, and mark the area visited.
		if (on && !audio.isPlaying)
		{
			audio.Stop();
			audio.time = 0;
			soundRatio = 0;
			lecture = false;
			on = false;
			zoneVisitee.SetActive(true);
		}
		// Playback starts only if texteGO has requested it, nothing is playing, the collider is
		// inside, and neither the comment view nor the caillois pause is active.
		if (lecture && !on && inside && !commentOn && !cailloisOn)
		{
			audio.Play();
			on = true;
			if (!vuOnce)
			{
				((Statistique)code.GetComponent(typeof(Statistique))).incrZone();
				vuOnce = true;
			}
			// Only the zone titled STATISTIQUES turns the interface statistics view on, and it
			// turns it off again on leaving.
			if (titre == "STATISTIQUES")
			{
				((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).stat = true;
			}
		}
		if (!inside)
		{
			cpt = 0;
			audio.Pause();
			on = false;
			// Each listed object must carry an OnclickComment component, or the cast gives null
			// and the call throws.
			for (int i = 0; i < CommentaireZone.Length; i++)
			{
				((OnclickComment)CommentaireZone[i].GetComponent(typeof(OnclickComment))).stopComment();
			}
			if (titre == "STATISTIQUES")
			{
				((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).stat = false;
			}
		}
	}

	public virtual void commentaireGO()
	{
		// Outside the trigger the request is ignored, so the comment view can only open inside the
		// zone.
		if (inside)
		{
			commentOn = true;
		}
	}

	public virtual void texteGO()
	{
		// lecture is set even outside, so playback starts as soon as the collider enters.
		lecture = true;
		if (inside)
		{
			commentOn = false;
		}
	}

	public virtual void playOnFly(float soundRatio)
	{
		// The seek is ignored while the comment view or the caillois pause is active; a ratio of
		// 0.5 on a 120 s clip plays from 60 s.
		if (inside && !commentOn && !cailloisOn)
		{
			audio.time = soundRatio * audio.clip.length;
			audio.Play();
			on = true;
		}
	}

	public virtual void pausePourCaillois()
	{
		// This only pauses playing narration, so playPourCaillois resumes just what this method
		// paused.
		if (on && inside && !commentOn && !cailloisOn)
		{
			audio.Pause();
			on = false;
			cailloisOn = true;
		}
	}

	public virtual void playPourCaillois()
	{
		if (!on && inside && !commentOn && cailloisOn)
		{
			audio.Play();
			on = true;
			cailloisOn = false;
		}
	}

	public virtual void textPause()
	{
		if (!commentOn && !cailloisOn)
		{
			audio.Pause();
			on = false;
			// Clearing lecture stops Update from restarting the clip until texteGO is called
			// again.
			lecture = false;
		}
	}
}
