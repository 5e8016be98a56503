/*
 * Shows the particules object when a collider enters this trigger and hides it when one exits.
 */
using UnityEngine;

[System.Serializable]
public class OnTriggerSetActiveAndOut : MonoBehaviour
{
 public GameObject particules;
    public void OnTriggerEnter(Collider other)
    {
        particules.SetActive(true);
    
       }
    public void OnTriggerExit(Collider other)
    {
         particules.SetActive(false);
      
       }
}
