using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AnimMirror : MonoBehaviour
{
    public string currentAnimation;

    public AnimMirror()
    {
        this.currentAnimation = "idle";
    }

    /// <summary>
    /// Shift takes priority over the z, q, s and d keys; the Animation component needs clips named
    /// idle, walk and run.
    /// </summary>
    public virtual void Update()
    {
        if (UnityEngine.Input.GetKey(KeyCode.LeftShift))
            this.currentAnimation = "run";
        else if (UnityEngine.Input.GetKey("z") || UnityEngine.Input.GetKey("q") || UnityEngine.Input.GetKey("d") || UnityEngine.Input.GetKey("s"))
            this.currentAnimation = "walk";
        else
            this.currentAnimation = "idle";
        ((UnityEngine.Component)this).animation.CrossFade(this.currentAnimation);
        return;
    }

    public virtual void Main()
    {
    }
}
