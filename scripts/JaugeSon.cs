/*
 * Turns a left click on the playback gauge into a seek. Start fixes the gauge rectangle in mouse
 * coordinates, and Update converts the pointer x into a ratio passed to playOnFly of every
 * ZoneAudio or every CommentaireZone, depending on textePrincipal.
 */
using UnityEngine;

[System.Serializable]
public class JaugeSon : MonoBehaviour
{
    public GameObject[] ZoneAudio;
    public GameObject[] CommentaireZone;
    public float lageurZone=0.19f,
    hauteurZoneMid=0.12f,
    hauteurJauge=0.0022f,
    jaugeX,
    jaugeY,
    jaugeLargeur,
    jaugeHauteur,
    positionX;
    public Vector3 ray;
    public Vector3 JaugeStart;
    public Vector3 JaugeEnd;
    public bool inside,lectureFirst,textePrincipal=true;

    public void Start()
    {
    // Computed once, so the rectangle uses the screen size at Start.
    jaugeX=Screen.width * lageurZone;
    jaugeY= Screen.height * hauteurZoneMid;
    JaugeStart=new Vector3(jaugeX,jaugeY,0);
    jaugeLargeur=Screen.width - Screen.width * lageurZone;
    jaugeHauteur=Screen.height * hauteurJauge;
    JaugeEnd=new Vector3(jaugeX+jaugeLargeur,jaugeY-jaugeHauteur,0);

    }
    public void Update()
    {
        ray=Input.mousePosition;
        // Input.mousePosition has its origin at the bottom left, so jaugeY is the top edge and the
        // pointer must lie below it and above jaugeY minus jaugeHauteur.
        if(ray[0]>JaugeStart[0] && ray[1]<JaugeStart[1] && ray[0]<JaugeEnd[0] && ray[1]>JaugeEnd[1]){
        inside=true;
        // For example, a 1000-pixel-wide screen with lageurZone 0.19 gives a bar from x 190 that
        // is 810 wide; a pointer at x 595 gives (595-190)/810 = 0.5.
        positionX=(ray[0]-jaugeX)/jaugeLargeur;
        if(textePrincipal==true && Input.GetMouseButtonDown(0)){
        for(int i=0;i<ZoneAudio.Length;i++)
            ZoneAudio[i].GetComponent<TriggerAudio>().playOnFly(positionX);
        }
         if(textePrincipal==false &&Input.GetMouseButtonDown(0)){
        for(int j=0;j<CommentaireZone.Length;j++)
            CommentaireZone[j].GetComponent<OnclickComment>().playOnFly(positionX);}
        }  else inside=false;
        }
      
     
    
    public void CommentOn(){
        textePrincipal=false;
    }
    public void TextOn(){
        textePrincipal=true;
    }
    public void lecture(){
        lectureFirst=true;
    }
    public void resetComment(){
        for(int j=0;j<CommentaireZone.Length;j++)
            CommentaireZone[j].GetComponent<OnclickComment>().stopComment();

        }


    }
