// Stand-ins for the Standard Assets' third person camera and controller: the settings the scripts
// change, and a behaviour that can be turned off. They neither move the camera nor the player.
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{
	public float distance = 7;
	public float height = 3;
	public float angularSmoothLag = 0.3f;
	public float angularMaxSpeed = 15;
}

public class ThirdPersonController : MonoBehaviour { }
