/*
 * Activates the particules object whenever any collider enters this trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class OntriggerSetActive : MonoBehaviour
{
	public GameObject particules;

	public virtual void OnTriggerEnter()
	{
		particules.SetActive(true);
	}
}
