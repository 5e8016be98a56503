/*
 * Plays the attached AudioSource once, ten seconds after the level loads, unless Lecture is called
 * first; Lecture also stops it if it is already playing.
 */
using UnityEngine;

[System.Serializable]
public class IfLectureNeverPressed : MonoBehaviour
{
   public bool lecture;
   public bool playOnce;
   public int temps;
   public AudioClip AppuyezSurLecture1;
    
    public void Update(){
	if(playOnce==false){
		temps=(int)Time.timeSinceLevelLoad;
		if(lecture==false && temps>=10){
			audio.Play();
			playOnce=true;			
				}
            }
            }
    public void Lecture()
    {
    lecture=true;
	playOnce=true;
	audio.Stop();
	}

}
