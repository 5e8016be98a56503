/*
 * Fades MeshACacher down to limteAlpha while toggled in and back to full opacity when toggled out,
 * changing alpha by vitesse units per second. Each trigger entry flips inside, and Update applies
 * the fade, switching to a transparent shader before fading and back to Diffuse once alpha reaches
 * 1.
 */
using UnityEngine;

[System.Serializable]
public class OnTriggerTransparent : MonoBehaviour
{
 public GameObject MeshACacher;
    public bool triggerOn;
    public bool inside,trans;
	
    public float limteAlpha=0.2f,vitesse = 1.5f,alpha=1;
    public void OnTriggerEnter()
    {
		triggerOn=true;	
		}
	
	
	 public void Update()
     {
		 alpha = MeshACacher.renderer.material.color.a;
	 // Order matters here: the first test clears triggerOn, so a single entry flips inside only
	 // once.
	 if(triggerOn==true && inside==false)
	 {inside=true;		 
	    triggerOn=false;		 
		 }
		 if(triggerOn==true && inside==true)	
		{inside=false;		 
	     triggerOn=false;		 
		}	
		if(inside==true && alpha > limteAlpha)
		GoTransparent();
		
		if(inside==false && alpha < 1)
		GoOpaque();
		}
		
   	public void GoTransparent()
			{MeshACacher.renderer.material.shader = Shader.Find ("Transparent/Diffuse");
			Color OpacChangeT = MeshACacher.renderer.material.color;
			// For example, vitesse 1.5 takes a mesh from alpha 1 to 0.2 in about 0.8/1.5 = 0.53
			// seconds.
			OpacChangeT.a = MeshACacher.renderer.material.color.a - vitesse * Time.deltaTime;
			MeshACacher.renderer.material.color = OpacChangeT;
			if(MeshACacher.renderer.material.color.a <= limteAlpha)
			{trans=true;	}		
		}
		
			public void GoOpaque()
			{
		    Color OpacChangeO = MeshACacher.renderer.material.color;
			OpacChangeO.a = MeshACacher.renderer.material.color.a + vitesse * Time.deltaTime;
			MeshACacher.renderer.material.color = OpacChangeO;
			if(MeshACacher.renderer.material.color.a >= 1)
			{MeshACacher.renderer.material.shader = Shader.Find ("Diffuse");	
				trans=false;}	
		}
}
