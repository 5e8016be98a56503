/*
 * Counts frames and switches the fontaine's ParticleEmitter off at limit1, on at limit2, off at
 * limit3 and on at limit4, then restarts the count.
 */
using UnityEngine;

[System.Serializable]
public class Animation_Emit : MonoBehaviour
{
    public int cpt;

    public GameObject fontaine;

    public int limit1;

    public int limit2;

    public int limit3;

    public int limit4;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        cpt++;
        if (cpt == limit1)
            ((ParticleEmitter)fontaine.GetComponent(typeof(ParticleEmitter))).emit = false;
        if (cpt == limit2)
            ((ParticleEmitter)fontaine.GetComponent(typeof(ParticleEmitter))).emit = true;
        if (cpt == limit3)
            ((ParticleEmitter)fontaine.GetComponent(typeof(ParticleEmitter))).emit = false;
        if (cpt == limit4)
        {
            ((ParticleEmitter)fontaine.GetComponent(typeof(ParticleEmitter))).emit = true;
            // Limits above limit4 are never hit after this reset, since cpt restarts from 0.
            cpt = 0;
        }
    }
}
