using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Animation_Emit : MonoBehaviour
{
    public int cpt;

    public GameObject fontaine;

    public int limit1;

    public int limit2;

    public int limit3;

    public int limit4;

    public Animation_Emit()
    {
    }

    public virtual void Start()
    {
        return;
    }

    /// <summary>
    /// cpt counts frames, so timing depends on frame rate; only limit4 resets the counter, so a
    /// limit4 below 1 means the cycle never restarts.
    /// </summary>
    public virtual void Update()
    {
        this.cpt++;
        if (this.cpt == this.limit1)
            ((ParticleEmitter)this.fontaine.GetComponent(typeof(ParticleEmitter))).emit = false;
        if (this.cpt == this.limit2)
            ((ParticleEmitter)this.fontaine.GetComponent(typeof(ParticleEmitter))).emit = true;
        if (this.cpt == this.limit3)
            ((ParticleEmitter)this.fontaine.GetComponent(typeof(ParticleEmitter))).emit = false;
        if (this.cpt == this.limit4)
        {
            ((ParticleEmitter)this.fontaine.GetComponent(typeof(ParticleEmitter))).emit = true;
            this.cpt = 0;
        }
        return;
    }

    public virtual void Main()
    {
    }
}
