/*
 * Each frame picks run, walk or idle from the held keys and cross-fades this object's animation to
 * it.
 */
using UnityEngine;

[System.Serializable]
public class AnimMirror : MonoBehaviour
{
    public string currentAnimation = "idle";

    public virtual void Update()
    {
        // Shift takes priority over the movement keys.
        if (Input.GetKey(KeyCode.LeftShift))
            currentAnimation = "run";
        else if (Input.GetKey("z") || Input.GetKey("q") || Input.GetKey("d") || Input.GetKey("s"))
            currentAnimation = "walk";
        else
            currentAnimation = "idle";
        animation.CrossFade(currentAnimation);
    }
}
