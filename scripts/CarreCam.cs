using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CarreCam : MonoBehaviour
{
    public GameObject carreCam;

    public GameObject perso;

    public CarreCam()
    {
    }

    public virtual void Start()
    {
        return;
    }

    /// <summary>
    /// The marker follows the player's X and stays 5 units further along Z; its Y is left
    /// unchanged.
    /// </summary>
    public virtual void Update()
    {
        float persoX = this.perso.transform.position.x;
        Vector3 camPos = this.carreCam.transform.position;
        camPos.x = persoX;
        this.carreCam.transform.position = camPos;
        float persoZ = this.perso.transform.position.z + 5;
        camPos = this.carreCam.transform.position;
        camPos.z = persoZ;
        this.carreCam.transform.position = camPos;
        return;
    }

    public virtual void Main()
    {
    }
}
