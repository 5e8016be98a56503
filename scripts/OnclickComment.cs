/*
 * Clicking this object plays its comment clip, but only when its own clip is not already playing:
 * it first stops the clips of every listed comment zone, then counts the first listen in
 * Statistique. A first click also starts sliding cubeCommentaire down, which Update continues each
 * frame until it reaches limteBas. While the clip plays, its progress goes to GUI_Intreface, and
 * the bibliography box stays on screen until playback stops.
 */
using System;
using UnityEngine;

[Serializable]
public class OnclickComment : MonoBehaviour
{
	public GameObject[] CommentaireZone;

	public GameObject menuMid;

	public float soundRatio;

	public GUIStyle textBiblio;

	public GameObject cubeCommentaire;

	public bool triggerOn;

	public bool down;

	public bool vuOnce;

	public string biblio = "Pomf & Tudd, 2013, (HD766) OGSP #17 - Stephano vs Dayshi - G5 - SUMMERCRAFT SEMI FINAL #2, youtube.com";

	public float vitesse = 1.5f;

	public float limteBas;

	public AudioClip sound;

	public bool go;

	public bool biblioGo;

	public float hauteurBiblio = 0.12f;

	public GameObject code;

	public virtual void OnMouseDown()
	{
		biblioGo = true;
		// Once down is true the cube never moves again, so only the first click before it lands
		// starts the slide.
		if (!down)
		{
			triggerOn = true;
		}
		if (!audio.isPlaying)
		{
			// Each listed object must carry an OnclickComment component, or the cast gives null
			// and the call throws.
			for (int i = 0; i < CommentaireZone.Length; i++)
			{
				((OnclickComment)CommentaireZone[i].GetComponent(typeof(OnclickComment))).stopComment();
			}
			audio.clip = sound;
			audio.Play();
			if (!vuOnce)
			{
				((Statistique)code.GetComponent(typeof(Statistique))).incrComment();
				vuOnce = true;
			}
		}
	}

	public virtual void Update()
	{
		if (audio.isPlaying)
		{
			// For example, 30 s into a 120 s clip gives 0.25, which the interface uses as the
			// playback position.
			soundRatio = audio.time / audio.clip.length;
			((GUI_Intreface)menuMid.GetComponent(typeof(GUI_Intreface))).soundTime(soundRatio);
		}
		if (triggerOn && !down)
		{
			GoDown();
		}
		if (!audio.isPlaying)
		{
			biblioGo = false;
		}
	}

	public virtual void OnGUI()
	{
		GUI.depth = 0;
		if (biblioGo)
		{
			GUI.Box(new Rect(Screen.width * 0.19f + 3, Screen.height - Screen.height * hauteurBiblio, Screen.width - Screen.width * 0.19f + 3, 20), biblio, textBiblio);
		}
	}

	public virtual void GoDown()
	{
		cubeCommentaire.transform.Translate(0, -vitesse * Time.deltaTime, 0);
		// At vitesse 1.5 the cube drops 1.5 units per second, whatever the frame rate; the
		// overshoot below limteBas is kept.
		if (cubeCommentaire.transform.position.y <= limteBas)
		{
			triggerOn = false;
			down = true;
		}
	}

	public virtual void stopComment()
	{
		audio.Stop();
		// Rewinding to 0 means the next Play starts the clip from the beginning.
		audio.time = 0;
	}

	public virtual void playOnFly(float soundRatio)
	{
		// Seeking only happens while playing, so a stopped comment cannot be started this way; a
		// ratio of 0.5 on a 120 s clip seeks to 60 s.
		if (audio.isPlaying)
		{
			audio.time = soundRatio * audio.clip.length;
			audio.Play();
		}
	}
}
