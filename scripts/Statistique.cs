/*
 * Tracks play statistics and pushes them to GUI_Intreface every frame: elapsed level time as
 * minute and second strings, plus the visited zone, heard comment and caillois counters that other
 * scripts raise through the incr methods.
 */
using System;
using UnityEngine;

[Serializable]
public class Statistique : MonoBehaviour
{
	public float playedTime;

	public string timeDisplayM;

	public string timeDisplayS;

	public int nbZoneTotal;

	public int nbZoneVisite;

	public int nbCommentTotale;

	public int nbCommentEcoute;

	public int nbCaillois;

	public GameObject guiInterface;

	public virtual void Start()
	{
		playedTime = 0;
	}

	public virtual void Update()
	{
		playedTime = Time.timeSinceLevelLoad;
		// For 125.7 s this gives minutes "2" and seconds "5"; the seconds are not zero-padded.
		timeDisplayM = Mathf.FloorToInt(playedTime / 60).ToString();
		timeDisplayS = Mathf.FloorToInt(playedTime % 60).ToString();
		((GUI_Intreface)guiInterface.GetComponent(typeof(GUI_Intreface))).variableStat(timeDisplayM, timeDisplayS, nbZoneVisite, nbCommentEcoute, nbCaillois);
	}

	public virtual void incrZone()
	{
		if (nbZoneVisite <= nbZoneTotal)
		{
			nbZoneVisite++;
		}
	}

	public virtual void incrComment()
	{
		if (nbCommentEcoute <= nbCommentTotale)
		{
			nbCommentEcoute++;
		}
	}

	public virtual void incrCaillois()
	{
		nbCaillois++;
	}
}
