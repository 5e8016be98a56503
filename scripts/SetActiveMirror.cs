/*
 * Each trigger entry sets toc, and Update flips inside once and applies it to Perso's active state
 * every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class SetActiveMirror : MonoBehaviour
{
	public GameObject Perso;

	public bool toc;

	public bool inside;

	public virtual void OnTriggerEnter()
	{
		toc = true;
	}

	public virtual void Update()
	{
		if (toc && !inside)
		{
			inside = true;
			toc = false;
		}
		// The first branch clears toc, so only one flip happens per entry.
		if (toc && inside)
		{
			inside = false;
			toc = false;
		}
		if (inside)
		{
			Perso.SetActive(true);
		}
		if (!inside)
		{
			Perso.SetActive(false);
		}
	}
}
