/*
 * Each frame moves carreCam to perso's x and five units past perso's z, leaving carreCam's own
 * height unchanged.
 */
using UnityEngine;

[System.Serializable]
public class CarreCam : MonoBehaviour
{
    public GameObject carreCam;

    public GameObject perso;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        Vector3 camPos = carreCam.transform.position;
        camPos.x = perso.transform.position.x;
        camPos.z = perso.transform.position.z + 5;
        carreCam.transform.position = camPos;
    }
}
