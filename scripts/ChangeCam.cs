/*
 * On entering this trigger, sets fixed smoothing, turn speed, distance and height values on
 * perso's ThirdPersonCamera; nothing here puts back the earlier values.
 */
using UnityEngine;

[System.Serializable]
public class ChangeCam : MonoBehaviour
{
    public GameObject Cube;

    public GameObject perso;

    public virtual void OnTriggerEnter()
    {
        ((ThirdPersonCamera)perso.GetComponent(typeof(ThirdPersonCamera))).angularSmoothLag = 0.4f;
        ((ThirdPersonCamera)perso.GetComponent(typeof(ThirdPersonCamera))).angularMaxSpeed = 270;
        ((ThirdPersonCamera)perso.GetComponent(typeof(ThirdPersonCamera))).distance = 2;
        ((ThirdPersonCamera)perso.GetComponent(typeof(ThirdPersonCamera))).height = -0.5f;
    }
}
