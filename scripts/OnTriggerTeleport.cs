/*
 * When any collider enters the trigger, disables the controller of perso, moves perso and the main
 * camera to fixed destinations and hides the particles. A coroutine then sets the camera distance
 * to 12 and height to 18, waits one second, re-enables control and zeroes the camera's angular lag
 * and maximum speed.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class OnTriggerTeleport : MonoBehaviour
{
    public Transform destination;
    public Transform destinationCam;
    public GameObject perso;
     public GameObject particules;
    
    
    public void OnTriggerEnter(Collider other)
    {
    perso.GetComponent<ThirdPersonController>().enabled = false;
    
    perso.transform.position=destination.position;
    perso.transform.rotation=destination.rotation;
    Camera.main.transform.position=destinationCam.position;
    particules.SetActive(false);
    StartCoroutine(changeCamera());
        
    
    
    
    }
public IEnumerator changeCamera() {
perso.GetComponent<ThirdPersonCamera>().distance=12;
    perso.GetComponent<ThirdPersonCamera>().height=18;
yield return new WaitForSeconds(1);

perso.GetComponent<ThirdPersonController>().enabled = true;
perso.GetComponent<ThirdPersonCamera>().angularSmoothLag=0;
    perso.GetComponent<ThirdPersonCamera>().angularMaxSpeed=0;

}}
