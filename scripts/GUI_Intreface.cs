/*
 * Draws the in-game footer with Unity's immediate-mode GUI: a playback gauge filled by the sound
 * ratio, a title bar, mode buttons, a quit confirmation, a two-page Caillois panel and an optional
 * statistics box. Other scripts push state in through setTitle, soundTime and variableStat. OnGUI
 * reads that state on every GUI pass and turns button clicks into calls on the JaugeSon,
 * IfLectureNeverPressed and Statistique components of the code object, and on the TriggerAudio of
 * each ZoneAudio object. The Lecture and Pause buttons only raise the texte and textePause flags;
 * Update then sends texteGO or textPause to every zone once and clears the flag.
 */
using UnityEngine;

[System.Serializable]
public class GUI_Intreface : MonoBehaviour
{
    /// <summary>
    /// Every entry must carry a TriggerAudio component, because buttons and Update broadcast to all
    /// of them.
    /// </summary>
    public GameObject[] ZoneAudio;
    /// <summary>
    /// Must carry JaugeSon, IfLectureNeverPressed and Statistique, which are fetched with
    /// GetComponent on each click.
    /// </summary>
    public GameObject code;
	
	public GUIStyle miniMap;
    public GUIStyle menuJeu;
	public GUIStyle textZone;
	public GUIStyle jaugeLecture;
	public GUIStyle ligne;
	public GUIStyle fondJauge;
	public GUIStyle ImgCaillois;
	public GUIStyle ShowCaillois;
    public GUIStyle curseurJauge;
    public GUIStyle grosTitre;
    public int marge;
	public int margeCaillois;

	/// <summary>
	/// Fields below whose default is under 1 are multiplied by Screen.width or Screen.height in
	/// OnGUI. hauteurLigne, hauteurBoutton and lageurBoutton are used directly as pixels.
	/// </summary>
	public float hauteurLigne = 1;
    public float hauteurZoneMap = 0.31f;
	public float hauteurZone  = 0.15f;   //Zone de menu basse 15% ecran
	public float lageurZone = 0.3f;      //zone de menu jeu basse lageur zone
	public float hauteurZoneMid = 0.15f; //zone de menu moyen
    public float hauteurCaillois = 0.4f;
    public float hauteurBoutton = 40;
	public float lageurBoutton = 100;
	public float hauteurJauge = 0.15f;
	
	private bool quitter;
	public bool texte;
	public bool commentaires;
	public bool textePause;
	public bool caillois;
	/// <summary>
	/// Pairs of sound-ratio bounds per title. The highlighted Caillois button shows only while
	/// sound lies strictly between the On and Off values for the current titre.
	/// </summary>
	public float CailloisKOn, CailloisKOff, CailloisBOOn, CailloisBOOff, CailloisInfoOn, CailloisInfoOff, CailloisMicroOn, CailloisMicroOff;

    public bool grosTitreGo;
    /// <summary>
    /// Guards the work done once when the Caillois panel appears, and is reset when the panel is
    /// closed.
    /// </summary>
    public bool cailloisOuvert;
    public string titre = "KRIEGSPIEL";
    public string next = ">";
    public bool page1=true;
   public	Texture2D texturePage2,texturePage1;
   /// <summary>
   /// Playback ratio set through soundTime. OnGUI multiplies the gauge width by it for both the
   /// fill and the cursor.
   /// </summary>
   public  float sound;



    //////////STAT variable//////////////
    private float playedTime;
    private string timeDisplayM;
    private string timeDisplayS;
    /// <summary>
    /// These totals are the stat panel denominators. The comment denominator adds 5 to
    /// nbCommentTotale, giving 69 with the defaults.
    /// </summary>
    private int nbZoneTotal=16, nbZoneVisite;
    private int nbCommentTotale = 64, nbCommentEcoute,nbCaillois;
    public bool stat;





	
	public void OnGUI()
	{
		// GUI from scripts with a lower depth is drawn over this one.
		GUI.depth =1;

            //Zone footer mapSI
            GUI.Box(new Rect(Screen.width * lageurZone + hauteurLigne, Screen.height - Screen.height * hauteurZoneMid,
        Screen.width - Screen.width * lageurZone + hauteurLigne, Screen.height * hauteurZoneMid), string.Empty, menuJeu);
        GUI.Box(new Rect(Screen.width * lageurZone, Screen.height - Screen.height * hauteurZoneMid,
    Screen.width - Screen.width * lageurZone, Screen.height * hauteurJauge), string.Empty, fondJauge);

        // The fill width and the cursor x scale with sound. For example, Screen.width 1000 and
        // lageurZone 0.3 give a bar starting at x 300 and 700 pixels wide; sound 0.5 fills 350
        // pixels and puts the 8-pixel cursor at x 650, reaching 3 pixels above and below the bar.
        GUI.Box(new Rect(Screen.width * lageurZone, Screen.height - Screen.height * hauteurZoneMid,
    (Screen.width - Screen.width * lageurZone)*sound, Screen.height * hauteurJauge), string.Empty, jaugeLecture);
        GUI.Box(new Rect(Screen.width * lageurZone + (Screen.width - Screen.width * lageurZone) * sound, Screen.height - Screen.height * hauteurZoneMid-3,
    8, Screen.height * hauteurJauge+6), string.Empty, curseurJauge);

        GUI.Box(new Rect(Screen.width * lageurZone+hauteurLigne, Screen.height - Screen.height * hauteurZoneMid,
        Screen.width - Screen.width * lageurZone+hauteurLigne, hauteurBoutton), titre, miniMap);
        // The large title covers the top quarter of the screen.
        if (grosTitreGo)GUI.Box(new Rect(0, 0,
        Screen.width, Screen.height*0.25f), titre, grosTitre);



        //Zone menu option
        if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.1f-lageurBoutton/2, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone/2- hauteurBoutton / 2,
		 lageurBoutton, hauteurBoutton), "Lecture", textZone))
        {		
			// Lecture returns to the main text: JaugeSon is switched back to the text zones and
			// its comment zones are stopped, and texte makes the next Update send texteGO to every
			// zone.
			commentaires=false;
			texte=true;		
			code.GetComponent<JaugeSon>().lecture();	
			code.GetComponent<IfLectureNeverPressed>().Lecture();		
			code.GetComponent<JaugeSon>().TextOn();
			code.GetComponent<JaugeSon>().resetComment();
		}
		// Pause is drawn only outside comment mode. It sets textePause for Update and also
		// switches gauge clicks in JaugeSon to the comment zones.
		if(commentaires==false){
		if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.275f-lageurBoutton/2, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone/2- hauteurBoutton / 2,
		 lageurBoutton, hauteurBoutton), "Pause", textZone))
        {	    textePause=true;
			code.GetComponent<JaugeSon>().CommentOn();


		}}
		// Like every footer button, this one's x is the bar start plus a fraction of the bar width
		// minus half lageurBoutton (1000 wide, lageurZone 0.3, fraction 0.5: 300+350-50 = 600),
		// and its y centres it in the bottom hauteurZone band. A click sends commentaireGO to
		// every zone and points gauge clicks at the comment zones.
		if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.5f-lageurBoutton/2, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone/2- hauteurBoutton / 2,
		 lageurBoutton, hauteurBoutton), "Commentaires", textZone))
        {		
			commentaires=true;
			code.GetComponent<IfLectureNeverPressed>().Lecture();
			texte=false;
			for(int i=0;i<ZoneAudio.Length;i++)
			ZoneAudio[i].GetComponent<TriggerAudio>().commentaireGO();
			code.GetComponent<JaugeSon>().CommentOn();
		}
		if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.72f-lageurBoutton/2, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone/2- hauteurBoutton / 2,
		 lageurBoutton, hauteurBoutton), "Caillois", textZone))
        {		
			caillois=true;
			texte=false;			
		}
		if(commentaires==false){
		// && binds tighter than ||, so each line tests one title against its own window. For
		// example, titre KRIEGSPIEL, CailloisKOn 0.4, CailloisKOff 0.6 and sound 0.5 draw the
		// ShowCaillois button over the plain one in the same rectangle, and a click on either
		// opens the panel.
		if (titre=="KRIEGSPIEL" && sound>CailloisKOn && sound<CailloisKOff ||
			titre=="BUILD ORDER" && sound>CailloisBOOn && sound<CailloisBOOff ||
			titre=="INFORMATION" && sound>CailloisInfoOn && sound<CailloisInfoOff ||
			titre=="MICROGESTION" && sound>CailloisMicroOn && sound<CailloisMicroOff )
		if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.72f-lageurBoutton/2, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone/2- hauteurBoutton / 2,
		 lageurBoutton, hauteurBoutton), "Caillois", ShowCaillois))
        {		
			caillois=true;
			texte=false;			
		}}
		if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.9f-lageurBoutton/2, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone/2- hauteurBoutton / 2,
		 lageurBoutton, hauteurBoutton), "Quitter", textZone))
		quitter=true;
		// While quitter is set, two quarter-width buttons ask for confirmation. oui reloads the
		// scene at build index 0 and non just hides them again.
		if(quitter==true){
			if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.9f-lageurBoutton*0.5f, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone*0.65f- hauteurBoutton / 2,
		 lageurBoutton/4, hauteurBoutton), "oui", textZone))
        {		
			
			quitter=false;

				Application.LoadLevel(0);
			}
			if (GUI.Button(new Rect(Screen.width *lageurZone+(Screen.width-Screen.width*lageurZone)*0.9f+lageurBoutton*0.25f, Screen.height- Screen.height*hauteurZone+Screen.height*hauteurZone*0.65f- hauteurBoutton / 2,
		 lageurBoutton/4, hauteurBoutton), "non", textZone))
			quitter=false;		
		}
		if(caillois==true){
			GUI.Box(new Rect(Screen.width*lageurZone+margeCaillois,Screen.height-Screen.height*hauteurZone
				-Screen.height*hauteurCaillois-margeCaillois-15,Screen.width-Screen.width*lageurZone*2-margeCaillois,
				Screen.height*hauteurCaillois), string.Empty, ImgCaillois);
				// Runs once per opening: it counts the call in Statistique and pauses every zone.
				// The X button resumes the zones and re-arms this step.
				if(cailloisOuvert==false){
				code.GetComponent<Statistique>().incrCaillois();
				for(int i=0;i<ZoneAudio.Length;i++)
				ZoneAudio[i].GetComponent<TriggerAudio>().pausePourCaillois();
				cailloisOuvert=true;
				}
				if (GUI.Button(new Rect(Screen.width -Screen.width*lageurZone-20,Screen.height-Screen.height*hauteurZone
				-Screen.height*hauteurCaillois-margeCaillois-15,20,20), "X", textZone))
				{		
				caillois=false;
				cailloisOuvert=false;					
				for(int i=0;i<ZoneAudio.Length;i++)
				ZoneAudio[i].GetComponent<TriggerAudio>().playPourCaillois();
				}
				if(page1==true)
				if (GUI.Button(new Rect(Screen.width -Screen.width*lageurZone-20,Screen.height-Screen.height*hauteurZone-margeCaillois-35,20,20), ">", textZone))
				{		
				// This changes the shared ImgCaillois style itself, and page1 is not reset on
				// close, so the chosen page is still shown when the panel is reopened.
				ImgCaillois.normal.background=texturePage2;
				page1=false;				
				}
				if(page1==false)
				if (GUI.Button(new Rect(Screen.width -Screen.width*lageurZone-20,Screen.height-Screen.height*hauteurZone-margeCaillois-35,20,20), "<", textZone))
				{		
				ImgCaillois.normal.background=texturePage1;
				page1=true;				
				}

			
			}

        //Zone footer 
        GUI.Box(new Rect(0, Screen.height - Screen.height * hauteurZoneMap - hauteurLigne,
        Screen.width * lageurZone, hauteurLigne), string.Empty, ligne);
        // Two one-pixel-style boxes edge the left lageurZone column above the footer: a horizontal
        // one at hauteurZoneMap from the bottom, and a vertical one along its right edge.
        GUI.Box(new Rect(Screen.width * lageurZone, Screen.height - Screen.height * hauteurZoneMap - hauteurLigne,
        hauteurLigne, Screen.height * hauteurZoneMap+hauteurLigne), string.Empty, ligne);
			
			
			// Four 30-pixel rows fill a 120-pixel box in the top-left column, showing the values
			// last pushed through variableStat.
			if(stat){
			GUI.Box(new Rect(0, 0,
        Screen.width *lageurZone, 120), string.Empty, menuJeu);	
			GUI.Box(new Rect(Screen.width * lageurZone, 0,
        hauteurLigne, 120+hauteurLigne), string.Empty, ligne);
		    GUI.Box(new Rect(0, 120,
        Screen.width *lageurZone, hauteurLigne), string.Empty, ligne);
			GUI.Box(new Rect(0, 0,
        Screen.width *lageurZone, 30), " Temps joué : "+timeDisplayM+" : "+timeDisplayS, miniMap);
			GUI.Box(new Rect(0, 30,
        Screen.width *lageurZone, 30), " Zones explorées : "+nbZoneVisite+"/"+nbZoneTotal, miniMap);
			GUI.Box(new Rect(0, 60,
        Screen.width *lageurZone, 30), " Commentaires Activés : "+nbCommentEcoute+"/"+(nbCommentTotale+5), miniMap);
			GUI.Box(new Rect(0, 90,
        Screen.width *lageurZone, 30), " Appels à Caillois : "+nbCaillois, miniMap);
			
				
			}
	}
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// Flags raised in OnGUI are acted on here, each followed by one broadcast to all zones before
	/// it is cleared.
	/// </summary>
	public void Update(){
		 if(texte==true){
		for(int i=0;i<ZoneAudio.Length;i++)
			ZoneAudio[i].GetComponent<TriggerAudio>().texteGO();
			texte=false;
		}
		
		if(textePause==true){
		for(int i=0;i<ZoneAudio.Length;i++)
			ZoneAudio[i].GetComponent<TriggerAudio>().textPause();
			textePause=false;
		}
		}
		/// <summary>
		/// The title feeds both title boxes and the Caillois window test in OnGUI, which compares
		/// it against exact uppercase strings.
		/// </summary>
		public void setTitle(string titreZone)
		{
		titre=titreZone;
		}
		public void soundTime(float soundRatio)
		{
		sound=soundRatio;
		}


/// <summary>
/// Stores already formatted minute and second strings and counters for the stat panel; nothing here
/// computes them.
/// </summary>
public void variableStat(string tM,string tS,int z, int co, int ca){
		timeDisplayM=tM;
		timeDisplayS=tS;
		nbZoneVisite=z;
		nbCommentEcoute=co;
		nbCaillois=ca;
		}
		
		
		
	
}
