/*
 * Drives one clickable menu item: hovering turns texte red and leaving turns it black. On mouse
 * release, the item's flags choose the action. Play loads scene index 1 and Quit exits. The
 * instruction, genesis and bibliography items first hide every listed item's pages, then show
 * either page1 with next or page2 with prev. Several flags can be true at once, and every matching
 * branch runs in order.
 */
using System;
using UnityEngine;

[Serializable]
public class TextMenu : MonoBehaviour
{
	public GameObject[] pages;

	public bool isJouer;

	public bool isInstru;

	public bool isInstruPrev;

	public bool isInstruNext;

	public bool isGenese;

	public bool isGenesePrev;

	public bool isGeneseNext;

	public bool isBiblio;

	public bool isBiblioPrev;

	public bool isBiblioNext;

	public bool isQuit;

	public GameObject texte;

	public GameObject page1;

	public GameObject page2;

	public GameObject next;

	public GameObject prev;

	public virtual void OnMouseEnter()
	{
		texte.renderer.material.color = Color.red;
	}

	public virtual void OnMouseExit()
	{
		texte.renderer.material.color = Color.black;
	}

	public virtual void OnMouseUp()
	{
		if (isJouer)
		{
			hideOther();
			page1.SetActive(true);
			page2.SetActive(true);
			// The pages are activated just before the scene load, so they only matter if these
			// objects survive it.
			Application.LoadLevel(1);
		}
		// Opening a section and pressing its prev button both land on the first page, with only
		// next offered.
		if (isInstru || isInstruPrev)
		{
			hideOther();
			page2.SetActive(false);
			page1.SetActive(true);
			prev.SetActive(false);
			next.SetActive(true);
		}
		if (isInstruNext)
		{
			hideOther();
			page1.SetActive(false);
			page2.SetActive(true);
			next.SetActive(false);
			prev.SetActive(true);
		}
		if (isGenese || isGenesePrev)
		{
			hideOther();
			page2.SetActive(false);
			page1.SetActive(true);
			prev.SetActive(false);
			next.SetActive(true);
		}
		if (isGeneseNext)
		{
			hideOther();
			page1.SetActive(false);
			page2.SetActive(true);
			next.SetActive(false);
			prev.SetActive(true);
		}
		if (isBiblio || isBiblioPrev)
		{
			hideOther();
			page2.SetActive(false);
			page1.SetActive(true);
			prev.SetActive(false);
			next.SetActive(true);
		}
		if (isBiblioNext)
		{
			hideOther();
			page1.SetActive(false);
			page2.SetActive(true);
			next.SetActive(false);
			prev.SetActive(true);
		}
		if (isQuit)
		{
			Application.Quit();
		}
	}

	public virtual void hideOther()
	{
		// Every entry in pages must carry a TextMenu component, or the cast gives null and the
		// call throws.
		for (int i = 0; i < pages.Length; i++)
		{
			((TextMenu)pages[i].GetComponent(typeof(TextMenu))).hide();
		}
	}

	/// <summary>
	/// Turns off all four of this item's objects; hideOther calls this on each listed item so that
	/// only one section stays shown.
	/// </summary>
	public virtual void hide()
	{
		page1.SetActive(false);
		page2.SetActive(false);
		next.SetActive(false);
		prev.SetActive(false);
	}
}
