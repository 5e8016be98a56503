using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ChangeCam : MonoBehaviour
{
    public GameObject Cube;

    public GameObject perso;

    public ChangeCam()
    {
    }

    /// <summary>
    /// Any collider entering fires this; the camera settings are overwritten and nothing here
    /// restores them.
    /// </summary>
    public virtual void OnTriggerEnter()
    {
        ((ThirdPersonCamera)this.perso.GetComponent(typeof(ThirdPersonCamera))).angularSmoothLag = 0.4f;
        ((ThirdPersonCamera)this.perso.GetComponent(typeof(ThirdPersonCamera))).angularMaxSpeed = 270;
        ((ThirdPersonCamera)this.perso.GetComponent(typeof(ThirdPersonCamera))).distance = 2;
        ((ThirdPersonCamera)this.perso.GetComponent(typeof(ThirdPersonCamera))).height = -0.5f;
        return;
    }

    public virtual void Main()
    {
    }
}
