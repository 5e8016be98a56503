/*
 * Shows and hides illustration objects as the narration of a titled section advances. soundTime
 * receives the playback ratio and the section title. For the matching title it walks that
 * section's timingOnOff thresholds in pairs, switching objets on and off, while every object of
 * the other sections is hidden. The indices used need at least 48 thresholds and 24 objects.
 */
using UnityEngine;

[System.Serializable]
public class OnTimingSetActive : MonoBehaviour
{
   public string titre;
   public float soundTiming;
   /// <summary>
   /// activer is one on/off toggle shared by all sections. Every threshold test checks it, so the
   /// tests inside a section work only when reached in order.
   /// </summary>
   public  bool activer,cacherIllustration;
   public GameObject[] objets;
   public float[] timingOnOff;



    public void soundTime(float soundRatio,string titrePartie)
    {
    soundTiming=soundRatio;
    titre=titrePartie;
        // When cacherIllustration is true, the ratio and title are still stored but no object is
        // touched. A title that matches none of the nine sections hides every object.
        if(cacherIllustration==false){
            // With ascending thresholds and activer false on entry, one call replays the section
            // up to the current ratio. For a ratio between timingOnOff[1] and [2], objets[0] is
            // switched on and then off again and [2] is not reached. Between [2] and [3],
            // objets[0] ends hidden and objets[1] is shown.
            if(titre=="BALANCE")
            {
                if(soundTiming>=timingOnOff[0] && activer==false)
                { objets[0].SetActive(true);   activer=true; }
                if(soundTiming>=timingOnOff[1] && activer==true)
                {objets[0].SetActive(false);   activer=false; }

                if(soundTiming>=timingOnOff[2] && activer==false)
                {objets[1].SetActive(true);   activer=true; }
                if(soundTiming>=timingOnOff[3] && activer==true)
                {objets[1].SetActive(false);   activer=false; }

                if(soundTiming>=timingOnOff[4] && activer==false)
                {objets[2].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[5] && activer==true)
                {objets[2].SetActive(false);activer=false; }
             }
            // These other-section blocks also clear activer. Every block after the first is
            // preceded by one of them, so the matching section starts its walk with activer false.
            // The exception is BALANCE, which sees what the previous call left: false unless that
            // call was TEMPS.
            if(titre!="BALANCE"){
            objets[0].SetActive(false);
            objets[1].SetActive(false);
            objets[2].SetActive(false);
            activer=false;
            }
            // objets[3] and [4] appear without setting activer, so they stay on alongside
            // objets[5] until timingOnOff[11] hides all three together.
            if(titre=="BUILD ORDER")
            {
                if(soundTiming>=timingOnOff[6] && activer==false)
                {objets[3].SetActive(true); }
                 if(soundTiming>=timingOnOff[8] && activer==false)
                {objets[4].SetActive(true); }
                 if(soundTiming>=timingOnOff[10] && activer==false)
                {objets[5].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[11] && activer==true)
                {objets[3].SetActive(false);  objets[4].SetActive(false); objets[5].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[12] && activer==false)
                {objets[6].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[13] && activer==true)
                {objets[6].SetActive(false); activer=false; }
             }
             if(titre!="BUILD ORDER"){
            objets[3].SetActive(false);
            objets[4].SetActive(false);
            objets[5].SetActive(false);
            objets[6].SetActive(false);
            activer=false;
            }
           if(titre=="COMPETITION")
            {
                if(soundTiming>=timingOnOff[14] && activer==false)
                {objets[7].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[15] && activer==true)
                {objets[7].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[16] && activer==false)
                {objets[8].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[17] && activer==true)
                {objets[8].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[18] && activer==false)
                {objets[9].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[19] && activer==true)
                {objets[9].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[20] && activer==false)
                {objets[10].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[21] && activer==true)
                {objets[10].SetActive(false); activer=false; }

                // objets[11] appears without setting activer, so it stays shown with objets[12]
                // until timingOnOff[25] hides both.
                if(soundTiming>=timingOnOff[22]&& activer==false)
                {objets[11].SetActive(true); }
                
                if(soundTiming>=timingOnOff[24] && activer==false)
                {objets[12].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[25] && activer==true)
                {objets[11].SetActive(false); objets[12].SetActive(false);activer=false; }
             }
            if(titre!="COMPETITION"){
            objets[7].SetActive(false);
            objets[8].SetActive(false);
            objets[9].SetActive(false);
            objets[10].SetActive(false);
            objets[11].SetActive(false);
            objets[12].SetActive(false);
             activer=false;
            }          
           if(titre=="INFORMATION")
            {
                if(soundTiming>=timingOnOff[26] && activer==false)
                {objets[13].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[27] && activer==true)
                {objets[13].SetActive(false); activer=false; }
             }
            if(titre!="INFORMATION"){
             objets[13].SetActive(false);
             activer=false;
             }  
           if(titre=="INTERFACE")
            {
                if(soundTiming>=timingOnOff[28] && activer==false)
                {objets[14].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[29] && activer==true)
                {objets[14].SetActive(false); activer=false; }
             }
            if(titre!="INTERFACE"){
             objets[14].SetActive(false);
             activer=false;
             }  
             if(titre=="KRIEGSPIEL")
            {
                if(soundTiming>=timingOnOff[30] && activer==false)
                {objets[15].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[31] && activer==true)
                {objets[15].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[32] && activer==false)
                {objets[16].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[33] && activer==true)
                {objets[16].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[34] && activer==false)
                {objets[17].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[35] && activer==true)
                {objets[17].SetActive(false); activer=false; }
             }
            if(titre!="KRIEGSPIEL"){
            objets[15].SetActive(false);
            objets[16].SetActive(false);
            objets[17].SetActive(false);
            activer=false;
            }

             if(titre=="MACROGESTION")
            {
                if(soundTiming>=timingOnOff[36] && activer==false)
                {objets[18].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[37] && activer==true)
                {objets[18].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[38] && activer==false)
                {objets[19].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[39] && activer==true)
                {objets[19].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[40] && activer==false)
                {objets[20].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[41] && activer==true)
                {objets[20].SetActive(false); activer=false; }
             }
            if(titre!="MACROGESTION"){
            objets[18].SetActive(false);
            objets[19].SetActive(false);
            objets[20].SetActive(false);
            activer=false;
            }
             if(titre=="MULTITASK")
            {
                if(soundTiming>=timingOnOff[42] && activer==false)
                {objets[21].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[43] && activer==true)
                {objets[21].SetActive(false); activer=false; }
                       }
            if(titre!="MULTITASK"){
            objets[21].SetActive(false);
            activer=false;
            }
              // TEMPS is the last block, so with this title activer can still be true after the
              // call returns.
              if(titre=="TEMPS")
            {
                if(soundTiming>=timingOnOff[44] && activer==false)
                {objets[22].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[45] && activer==true)
                {objets[22].SetActive(false); activer=false; }

                if(soundTiming>=timingOnOff[46] && activer==false)
                {objets[23].SetActive(true); activer=true;}
                if(soundTiming>=timingOnOff[47] && activer==true)
                {objets[23].SetActive(false); activer=false; }
             }
            if(titre!="TEMPS"){
            objets[22].SetActive(false);
            objets[23].SetActive(false);
            activer=false;
            }

    }  }}
