/*
 * Runs the game's main menu scene. On load it tears down leftover networking objects, seeds
 * default PlayerPrefs values, restores the sound, music and challenge toggles, reports
 * achievements through Social when an earlier sign-in set the active flag, and may show an ad.
 * PlayerPrefs is the shared state. Each relic key holds an owned value (normal 1 to 6, epic 100 to
 * 600), and each matching "Active" key holds what is equipped; displayRelics, activateRelic and
 * the relic information panel all read and rewrite these keys. Start spawns ten soldier prefabs
 * with their gameplay scripts disabled, and FixedUpdate keeps them marching in a loop across the
 * background. The other public methods are UI handlers that move or toggle panels, flip settings
 * and load scenes by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking.Match;
using System;
using GooglePlayGames;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.Advertisements;


/// <summary>
/// Awake and Start dereference most public references without null checks, so a missing button,
/// panel or prefab makes them throw at that point.
/// </summary>
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Prefabs used for the menu's marching background. Start fetches Soldier, Animator,
	/// AudioSource, Rigidbody2D and the matching Hurler, Builder or Defender component from each,
	/// so every prefab must carry these.
	/// </summary>
	public GameObject hurlerPrefab;
	public GameObject builderPrefab;
	public GameObject defenderPrefab;
	
	bool  matchCreated ;
	/// <summary>
	/// Holds the NetworkMatch component that Awake adds to this game object.
	/// </summary>
	NetworkMatch networkMatch;

	
	/// <summary>
	/// Start picks this at random as 0 or 1. It is passed to setFaction on each spawned soldier and
	/// decides the march direction and the wrap edges in FixedUpdate.
	/// </summary>
	public int marchingFaction;
	/// <summary>
	/// Set to +1 when marchingFaction is 0, so the march goes right, and to -1 when it is 1, so the
	/// march goes left. It multiplies the spawn offsets and velocities.
	/// </summary>
	public int directionModifier = 1 ;
	/// <summary>
	/// Holds the ten menu soldiers in spawn order. findLastSoldier reads index 0, but it is only
	/// reached from inside FixedUpdate's loop over this list, so it never sees an empty list.
	/// </summary>
	public System.Collections.ArrayList soldiers = new System.Collections.ArrayList ();

	/// <summary>
	/// When false, Start resets MainMenuViews to 0 right after incrementing it.
	/// </summary>
	public bool adsEnabled = true;

	public AudioSource musicAudioSource;
	public Button btn_Music;
	public Button btn_Sound;
	
	public Button btn_Store;
	public Button btn_GooglePlayLogin;
	public Button btn_Leaderboard;
	public Button btn_Achievements;
	
	public Button btn_ToggleChallengeMode;
	
	/// <summary>
	/// Per-relic buttons. displayRelics shows each one only when its relic value is nonzero and
	/// gives equipped ones their highlighted color as the normal color.
	/// </summary>
	public Button btn_UltimateSnowball;
	public Button btn_UltimateShovel;
	public Button btn_UltimateShield;
	public Button btn_DogBone;
	public Button btn_WingedBoots;
	public Button btn_SnowmanToque;
	

	public Button btn_AboutMe;

	/// <summary>
	/// Shows the signed-in user name; the authenticate callback enables or hides it.
	/// </summary>
	public Text txt_PlayerName ;
	/// <summary>
	/// Awake reassigns this by looking up the object named btn_Lobby, replacing any earlier value.
	/// </summary>
	public Button btn_Lobby ;
	
	public GameObject Panel_Store;
	
	/// <summary>
	/// The three single-player click handlers open these level-select panels, and
	/// btn_SinglePlayerBackClick closes all three together.
	/// </summary>
	public GameObject Panel_SinglePlayerLevelSelect;
	public GameObject Panel_CampaignLevelSelect;
	public GameObject Panel_ChallengeLevelSelect;
	
	
	 
	
	/// <summary>
	/// Start finds this by name. Handlers hide it either by moving it 10000 units up or through
	/// SetActive, so it must exist before any handler runs.
	/// </summary>
	GameObject Panel_MainMenu;
	public GameObject Panel_AboutMe;
	/// <summary>
	/// Shows one relic's picture, title and description; Panel_RelicInformationShow fills it.
	/// </summary>
	public GameObject Panel_RelicInformation;
	/// <summary>
	/// Hidden while a level-select or relic panel is open, and shown again when those close.
	/// </summary>
	public GameObject btn_ASFTF2;
	GameObject Panel_SPGames;


	public bool locked = false; // lock certain functionality for the demo version
	public bool lockedUp = false; // quick check to make sure buttons aren't locked more than once.

	/// <summary>
	/// Runs before Start. It clears the stored sign-in name, re-authenticates when a previous
	/// session left GooglePlayActive at 1, adds a NetworkMatch component, caches the lobby button
	/// and writes values for ten campaign levels.
	/// </summary>
	void Awake(){
		// Clearing the name first means any name check later in this session passes only after
		// this session's authenticate callback has stored a name.
		PlayerPrefs.SetString("GooglePlayName",string.Empty);
		// Skipped in the locked build; googlePlayAuthenticate also checks locked itself.
		if(!locked && PlayerPrefs.GetInt("GooglePlayActive") == 1){
			googlePlayAuthenticate();
		}
		
		PlayerPrefs.SetString("CloudNetworkingId","YOUR_CLOUD_NETWORKING_ID");
		// AddComponent attaches a new NetworkMatch every time this Awake runs.
		networkMatch  = gameObject.AddComponent<NetworkMatch >();


		// GameObject.Find returns null when no active object has that name, and GetComponent on
		// null throws, so the scene needs an active btn_Lobby.
		btn_Lobby = GameObject.Find("btn_Lobby").GetComponent<Button> ();


		// Writes 3 to Campaign_Level1 through Campaign_Level10 on every Awake. Start's star counts
		// and the campaign screen read these keys, so those ten levels read as three-star there,
		// while levels 11 to 13 keep their stored values.
		PlayerPrefs.SetInt ("Campaign_Level1",3);
		PlayerPrefs.SetInt ("Campaign_Level2",3);
		PlayerPrefs.SetInt ("Campaign_Level3",3);
		PlayerPrefs.SetInt ("Campaign_Level4",3);
		PlayerPrefs.SetInt ("Campaign_Level5",3);
		PlayerPrefs.SetInt ("Campaign_Level6",3);
		PlayerPrefs.SetInt ("Campaign_Level7",3);
		PlayerPrefs.SetInt ("Campaign_Level8",3);
		PlayerPrefs.SetInt ("Campaign_Level9",3);
		PlayerPrefs.SetInt ("Campaign_Level10",3);
	}

	/// <summary>
	/// Target of the Invoke call in Start; loads the NetworkLobby scene through SceneManager.
	/// </summary>
	public void RouteToLobby(){
		SceneManager.LoadScene ("NetworkLobby");
	}
	
	/// <summary>
	/// Order matters here: networking is torn down first, then come pref defaults, UI restore,
	/// soldier spawning, the lock-out, achievements, the relic display and finally the ad check.
	/// </summary>
	void  Start (){
		
		// All teardown calls sit in one try, so the first call that throws skips the rest of the
		// block. The exception is only logged, and the method carries on.
		try{
			// Read before teardown. With no NetworkManager present this is null, and the StopHost
			// call below throws into the catch.
			NetworkManager networkManager = NetworkManager.singleton;
			Network.Disconnect();
			NetworkManager.Shutdown();
			
			
			NetworkManager.Shutdown();  
			networkManager.StopHost ();
			
			// Destroy is deferred until the end of the frame, so the object still exists for the
			// calls that follow it.
			Destroy ( NetworkManager.singleton .gameObject );
			NetworkClient.ShutdownAll();
			networkManager.StopClient();
			
		} catch( Exception e){
			Debug.Log(e);
		}
		// Runs outside the try, so these removals happen even when the teardown above threw.
		Destroy ( GameObject.Find("NetworkManager"));
		Destroy ( FindObjectOfType<Spawner >());
		
		NetworkManager.Shutdown ();
		
		// When another scene has set RouteToLobby to 1, the menu forwards straight to the lobby.
		// The flag is reset to 0 so this happens once per request.
		if( PlayerPrefs.GetInt ("RouteToLobby",0) == 1){
			// Hides the camera and canvas so the menu does not flash during the short delay before
			// the lobby scene loads.
			FindObjectOfType<Camera > ().enabled = false;
			GameObject.Find("Canvas").SetActive(false);
			PlayerPrefs.SetInt ("RouteToLobby",0);
			// Invoke waits 0.01 s of scaled time; timeScale is set to 1 below, before that delay
			// runs out.
			Invoke("RouteToLobby", 0.01f);
		} else{
			// A normal menu visit clears both challenge flags.
			PlayerPrefs.SetInt ("AcceptingAChallenge",0);
			PlayerPrefs.SetInt ("MadeAChallenge",0);	
		}
		
		// Invoke and FixedUpdate depend on scaled time, so a timeScale of 0 left over from another
		// scene would stop both the lobby redirect and the march.
		Time.timeScale = 1;
		// GetInt returns 0 for a missing key, so the first visit stores 1.
		PlayerPrefs.SetInt("MainMenuViews", PlayerPrefs.GetInt("MainMenuViews")+1);


		Analytics.CustomEvent("MainMenu");
		// With adsEnabled false, the view counter goes back to 0 straight after the increment.
		if(!FindObjectOfType<MainMenu>().adsEnabled){
			PlayerPrefs.SetInt("MainMenuViews",0);
		}

		// A relic key defaults to 0, which displayRelics treats as not owned. Owned values are 1
		// to 6 for normal relics and 100 to 600 for epic ones, as the checks in displayRelics and
		// activateRelic show.
		if(!PlayerPrefs.HasKey("StructuresBuilt")){
			PlayerPrefs.SetInt("StructuresBuilt" ,0);
			
		}
		
		
		if(!PlayerPrefs.HasKey("PerfectSnowBall")){
			PlayerPrefs.SetInt("PerfectSnowBall" ,0);
		}
		
		if(!PlayerPrefs.HasKey("UltimateShovel")){
			PlayerPrefs.SetInt("UltimateShovel" ,0);
		}
		
		
		if(!PlayerPrefs.HasKey("UltimateShield")){
			PlayerPrefs.SetInt("UltimateShield" ,0);
		}
		
		if(!PlayerPrefs.HasKey("DogBone")){
			PlayerPrefs.SetInt("DogBone" ,0);
		}
		
		
		if(!PlayerPrefs.HasKey("WingedBoots")){
			PlayerPrefs.SetInt("WingedBoots" ,0);
		}		
		
		if(!PlayerPrefs.HasKey("SnowmanToque")){
			PlayerPrefs.SetInt("SnowmanToque" ,0);
		}				
		

		
		// GameObject.Find skips inactive objects, so Panel_MainMenu must be active when Start
		// runs.
		Panel_MainMenu = GameObject.Find("Panel_MainMenu");
		// DestroyImmediate removes the object within this frame, so the second lookup further down
		// finds nothing unless another object has that name.
		if( GameObject.Find("LobbyManager") ){
			DestroyImmediate( GameObject.Find("LobbyManager"));
			
		}
		
		
		// These stay disabled until the authenticate callback succeeds.
		btn_Leaderboard.interactable = false;
		btn_Achievements.interactable = false;

		
		// Sound, Music and showToolTips default to 1 (on) on a first run; the counters below
		// default to 0.
		if(!PlayerPrefs.HasKey("Sound")){
			PlayerPrefs.SetInt("Sound",1);
		}
		
		if(!PlayerPrefs.HasKey("Music")){
			PlayerPrefs.SetInt("Music",1);
		}
		
		if(!PlayerPrefs.HasKey("showToolTips")){
			PlayerPrefs.SetInt("showToolTips",1);
		}
		
		if(!PlayerPrefs.HasKey("SinglePlayerGameCount")){
			PlayerPrefs.SetInt("SinglePlayerGameCount",0);
		}
		if(!PlayerPrefs.HasKey("SinglePlayerGameWins")){
			PlayerPrefs.SetInt("SinglePlayerGameWins",0);
		}
		
		if(!PlayerPrefs.HasKey("MultiPlayerGameCount")){
			PlayerPrefs.SetInt("MultiPlayerGameCount",0);
		}
		if(!PlayerPrefs.HasKey("MultiPlayerGameWins")){
			PlayerPrefs.SetInt("MultiPlayerGameWins",0);
		}
		// The increment above has already created this key, so this check writes nothing.
		if(!PlayerPrefs.HasKey("MainMenuViews")){
			PlayerPrefs.SetInt("MainMenuViews",0);
		}
		
		if(!PlayerPrefs.HasKey("enemySoldiersKilled")){
			PlayerPrefs.SetInt("enemySoldiersKilled",0);
		}
		
		
		// Empties the stored last multiplayer result on every menu start.
		PlayerPrefs.SetString("LastMPResult",String.Empty);

		
		
		// The icon mirrors the Sound pref. With Sound at 0, all game audio is silenced through
		// AudioListener.volume, which toggleSound later restores.
		btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image> ().enabled = PlayerPrefs.GetInt ("Sound") == 1 ? true : false;
		if( PlayerPrefs.GetInt("Sound") == 0){
			AudioListener.volume = 0;
			btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image> ().enabled = false;
			
			
		}
		// Block music if it's not wanted
		if(PlayerPrefs.GetInt ("Music") == 0){
			// Only the music source is muted here; toggleMusic undoes it.
			musicAudioSource.mute = true;
			btn_Music.transform.Find("Music").GetComponent<Image>().color = new Color (255,0,0,1);
		}
		
		// A missing key counts as on (default 1). Black text means on and red means off, matching
		// toggleChallengeMode.
		if( PlayerPrefs.GetInt("ChallengeModeOn",1) == 1 ){
			btn_ToggleChallengeMode.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		} else{
			btn_ToggleChallengeMode.transform.GetChild(0).GetComponent<Text>().color = Color.red;
			
		}
		
		if( GameObject.Find("LobbyManager") ){
			DestroyImmediate( GameObject.Find("LobbyManager"));
			
		}
		
		// Random.Range with int arguments excludes the upper bound, so this yields 0 or 1.
		marchingFaction = UnityEngine.Random.Range (0,2 );
		directionModifier = 1;
		if(marchingFaction == 1){
			directionModifier = -1;
		}
		
		// Spawns ten soldiers in a line. Position x is -13*d - 5*n*d, where d is directionModifier
		// and n is the number already spawned. For d = 1 the x values run -13, -18, and so on to
		// -58; for d = -1 they run 13, 18, and so on to 58. All soldiers sit at y -8, z -3.
		for(int i = 0; i<10; i++){
			
			
			GameObject soldier = null;
			// 0 picks a hurler, 1 a builder and 2 a defender, each equally likely.
			int soldierTypeToSpawn =  UnityEngine.Random.Range(0,3);
			if(soldierTypeToSpawn == 0){ // thrower
				
				
				soldier = Instantiate(hurlerPrefab, new Vector3(13*directionModifier * -1 - soldiers.Count*5 * directionModifier  ,-8,-3), new Quaternion(0,0,0,0)) as GameObject;
				// Each axis gets its own random factor, so a soldier's scale lies between 1.4 and
				// 1.7 on each axis independently.
				soldier.gameObject.transform.localScale = new Vector3(1+UnityEngine.Random.Range(0.4f,0.7f),1+UnityEngine.Random.Range(0.4f,0.7f),1+UnityEngine.Random.Range(0.4f,0.7f));
				soldier.GetComponent<Hurler>().setFaction(marchingFaction);
				// The faction is set first; then the Hurler and Soldier scripts are disabled,
				// leaving this class as the only thing moving the figure.
				soldier.GetComponent<Hurler>().enabled = false;
				soldier.GetComponent<Soldier>().enabled = false;
				
			} else if(soldierTypeToSpawn == 1){
				soldier = Instantiate(builderPrefab, new Vector3(13*directionModifier  * -1 - soldiers.Count*5 * directionModifier  ,-8,-3), new Quaternion(0,0,0,0)) as GameObject;
				soldier.gameObject.transform.localScale = new Vector3(1+UnityEngine.Random.Range(0.4f,0.7f),1+UnityEngine.Random.Range(0.4f,0.7f),1+UnityEngine.Random.Range(0.4f,0.7f));
				soldier.GetComponent<Builder>().setFaction(marchingFaction);
				soldier.GetComponent<Builder>().enabled = false;
				soldier.GetComponent<Soldier>().enabled = false;
				
			} else{
				soldier = Instantiate(defenderPrefab, new Vector3(13*directionModifier  * -1 - soldiers.Count*5 * directionModifier ,-8,-3), new Quaternion(0,0,0,0)) as GameObject;
				soldier.gameObject.transform.localScale = new Vector3(1+UnityEngine.Random.Range(0.4f,0.7f),1+UnityEngine.Random.Range(0.4f,0.7f),1+UnityEngine.Random.Range(0.4f,0.7f));
				soldier.GetComponent<Defender>().setFaction(marchingFaction);
				
				soldier.GetComponent<Defender>().enabled = false;
				soldier.GetComponent<Soldier>().enabled = false;
				
			}
			
			
			
			// The AudioSource is disabled, and the walk animation is switched on with its speed
			// jittered between 0.98 and 1.02. The starting velocity is 1.2 units per second in the
			// march direction; FixedUpdate then raises it to 1.4.
			soldier.GetComponent<AudioSource>().enabled = false;
			soldier.GetComponent<Animator>().SetBool("walking",true);
			
			soldier.GetComponent<Animator>().speed = UnityEngine.Random.Range(0.98f,1.02f);
			soldier.GetComponent<Rigidbody2D>().velocity = Vector2.right * directionModifier * 1.2f;
			// The soldier is added only after its position is computed, so soldiers.Count above
			// equals this soldier's index.
			soldiers.Add(soldier);
			
			
		}
		
		
		// The lockedUp guard stops the dimming from running more than once on the same components.
		if(locked && !lockedUp){
			// FindGameObjectsWithTag returns only active objects, so locked items that are
			// inactive at this point are not dimmed.
			GameObject[] lockedContent = GameObject.FindGameObjectsWithTag("LockedContent");
			
			foreach(GameObject lockedBtn in lockedContent){
				if(lockedBtn.GetComponent<Button>() != null ){
					lockedBtn.GetComponent<Button>().interactable = false;
				}
				if(lockedBtn.GetComponent<Text>() != null ){
					// Keeps the RGB channels and sets alpha to 0.33, so locked text and images
					// look faded.
					lockedBtn.GetComponent<Text>().color = new Color(lockedBtn.GetComponent<Text>().color.r,lockedBtn.GetComponent<Text>().color.g,lockedBtn.GetComponent<Text>().color.b,0.33f);
				}
				if(lockedBtn.GetComponent<Image>() != null ){
					lockedBtn.GetComponent<Image>().color = new Color(lockedBtn.GetComponent<Image>().color.r,lockedBtn.GetComponent<Image>().color.g,lockedBtn.GetComponent<Image>().color.b,0.33f);
				}
				
				
			}
			
			lockedUp = true;
		}
		
		
		
		// Achievements are reported only when an earlier authentication stored GooglePlayActive as
		// 1.
		if(PlayerPrefs.GetInt("GooglePlayActive") == 1){
			
			// Each check pairs a threshold with a local marker key. The marker is written only
			// inside the success callback, so a failed report is retried on the next Start, and
			// once the marker is set no further reports are made.
			if(PlayerPrefs.GetInt("enemySoldiersKilled") >= 1000 && !PlayerPrefs.HasKey("achievement_you_monster"  ) ){
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_YOU_MONSTER", 100.0f, (bool achievementSuccess) => {
					if(achievementSuccess){
						PlayerPrefs.SetInt("achievement_you_monster" ,1);
					}
				});
				
			}
			
			
			// The 30, 90 and 200 structure checks are independent. A player with 200 structures
			// and no markers gets all three reported in one Start.
			if(PlayerPrefs.GetInt("StructuresBuilt") >= 30 && !PlayerPrefs.HasKey("achievement_master_builder"  ) ){
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_MASTER_BUILDER", 100.0f, (bool achievementSuccess) => {
					if(achievementSuccess){
						PlayerPrefs.SetInt("achievement_master_builder" ,1);
					}
				});
				
			}
			if(PlayerPrefs.GetInt("StructuresBuilt") >= 90 && !PlayerPrefs.HasKey("achievement_builder_of_builders"  ) ){
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_BUILDER_OF_BUILDERS", 100.0f, (bool achievementSuccess) => {
					if(achievementSuccess){
						PlayerPrefs.SetInt("achievement_builder_of_builders" ,1);
					}
					
				});
				
			}
			
			if(PlayerPrefs.GetInt("StructuresBuilt") >= 200 && !PlayerPrefs.HasKey("achievement_master_builder_of_master_builders"  ) ){
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_MASTER_BUILDER_OF_MASTER_BUILDERS", 100.0f, (bool achievementSuccess) => {
					if(achievementSuccess){
						PlayerPrefs.SetInt("achievement_master_builder_of_master_builders" ,1);
					}
				});
				
			}
			
			// Needs a positive highest score on each of single-player levels 10 to 13.
			if(PlayerPrefs.GetInt("SPLevel10HighestScore") > 0 && PlayerPrefs.GetInt("SPLevel11HighestScore") > 0 && PlayerPrefs.GetInt("SPLevel12HighestScore") > 0 && PlayerPrefs.GetInt("SPLevel13HighestScore") > 0 && !PlayerPrefs.HasKey("achievement_snow_general"  ) ){
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SNOW_GENERAL", 100.0f, (bool achievementSuccess) => {
					if(achievementSuccess){
						PlayerPrefs.SetInt("achievement_snow_general" ,1);
					}
				});
				
			}
			
			
			// Counts campaign levels 1 to 13 with at least one star, and all 13 are needed. For
			// example, stars on twelve levels and 0 on level 13 give 12, so nothing is reported.
			int totalWinterRelicsCompleted = 0;
			// A missing marker reads as 0 here, so the count runs until the success callback
			// stores 1.
			if( PlayerPrefs.GetInt("achievement_winter_relics_completed") != 1 ){
				if(PlayerPrefs.GetInt("Campaign_Level1") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level2") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level3") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level4") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level5") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level6") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level7") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level8") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level9") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level10") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level11") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level12") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level13") >= 1 ){
					totalWinterRelicsCompleted++;
				}
				
				if(totalWinterRelicsCompleted >= 13 ){	
					Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_WINTER_RELICS_COMPLETED", 100.0d, (bool achievementSuccess) => {
						if(achievementSuccess){
							PlayerPrefs.SetInt("achievement_winter_relics_completed" ,1);
						}
					});
				}
			}
			
			// The counter is reused for the three-star check and reset first so the one-star total
			// does not carry over.
			totalWinterRelicsCompleted = 0;
			if( PlayerPrefs.GetInt("achievement_winter_relics_completed_3_stars") != 1 ){
				if(PlayerPrefs.GetInt("Campaign_Level1") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level2") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level3") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level4") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level5") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level6") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level7") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level8") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level9") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level10") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level11") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level12") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				if(PlayerPrefs.GetInt("Campaign_Level13") >= 3 ){
					totalWinterRelicsCompleted++;
				}
				
				if(totalWinterRelicsCompleted >= 13 ){	
					Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_WINTER_RELICS_COMPLETED_3_STARS", 100.0d, (bool achievementSuccess) => {
						if(achievementSuccess){
							PlayerPrefs.SetInt("achievement_winter_relics_completed_3_stars" ,1);
						}
					});
				}
			}
			
		}
		
		// The first Start on a device asks for sign-in once. The flag stops later visits from
		// prompting again, apart from the re-authentication path in Awake.
		if(!PlayerPrefs.HasKey("InvitedToGooglePlay")){
			googlePlayAuthenticate();
			PlayerPrefs.SetInt("InvitedToGooglePlay",1);
		}
		
		
		
		// Sets two equipment slots before displayRelics reads the value, so displayRelics does not
		// show its single-slot message when called from here.
		PlayerPrefs.SetInt("ItemSlots",2);
		displayRelics();
		// May open the relic information panel over the menu for a relic found since the last
		// visit.
		determineRelicInformationToShow();
		
		// Time.time counts seconds since the app started and is compared with the time stored at
		// the last ad. For example, a stored 0 and a Time.time of 200 give 200 > 180, so an ad is
		// shown and 200 is stored.
		if((Time.time - PlayerPrefs.GetFloat("TimeSinceLastAdvertisement",0.0f)) > 180.0f){ //3 minutes
			Advertisement.Show();
			PlayerPrefs.SetFloat("TimeSinceLastAdvertisement",Time.time);
		}
	}
	
	/// <summary>
	/// Rebuilds the relic UI from PlayerPrefs. It shows the button of each owned relic and resets
	/// all six to white. It then walks the equipped values in fixed key order (snowball, shovel,
	/// shield, bone, boots, toque), highlights each button and appends a numbered slot line to
	/// txt_Bonuses. Start calls it, and activateRelic calls it at its end.
	/// </summary>
	public void displayRelics(){
		// For either of these two stored names, every relic is set to its epic value (100 to 600)
		// with two slots. Awake clears the name, so this only matches after a sign-in has stored
		// one.
		if(PlayerPrefs.GetString("GooglePlayName") == "devplayer" || PlayerPrefs.GetString("GooglePlayName") == "testplayer"){
			PlayerPrefs.SetInt("ItemSlots",2);
			PlayerPrefs.SetInt("PerfectSnowBall",100);
			PlayerPrefs.SetInt("UltimateShovel",200);
			PlayerPrefs.SetInt("UltimateShield",300);
			PlayerPrefs.SetInt("DogBone",400);
			PlayerPrefs.SetInt("WingedBoots",500);
			PlayerPrefs.SetInt("SnowmanToque",600);
		}
		
		// Any nonzero value counts as owned, so both normal and epic values show the button.
		btn_UltimateSnowball.gameObject.SetActive(  PlayerPrefs.GetInt("PerfectSnowBall") == 0 ? false : true);
		btn_UltimateShovel.gameObject.SetActive(  PlayerPrefs.GetInt("UltimateShovel") == 0 ? false : true);
		btn_UltimateShield.gameObject.SetActive(  PlayerPrefs.GetInt("UltimateShield") == 0 ? false : true);
		btn_DogBone.gameObject.SetActive(  PlayerPrefs.GetInt("DogBone") == 0 ? false : true);
		btn_WingedBoots.gameObject.SetActive(  PlayerPrefs.GetInt("WingedBoots") == 0 ? false : true);
		btn_SnowmanToque.gameObject.SetActive(  PlayerPrefs.GetInt("SnowmanToque") == 0 ? false : true);
		
		
		// Needs an active object named txt_Bonuses; this text is overwritten again below.
		GameObject.Find("txt_Bonuses").GetComponent<Text>().text = "No items equipped!";
		// The argument is only a starting capacity, not a cap. The list gets one entry per
		// positive Active key, so up to six.
		System.Collections.ArrayList equippedRelic = new System.Collections.ArrayList(PlayerPrefs.GetInt("ItemSlots"));
		
		if( PlayerPrefs.GetInt("PerfectSnowBallActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("PerfectSnowBallActive") );
		}
		if( PlayerPrefs.GetInt("UltimateShovelActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("UltimateShovelActive") );
		}
		if( PlayerPrefs.GetInt("UltimateShieldActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("UltimateShieldActive") );
		}
		if( PlayerPrefs.GetInt("DogBoneActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("DogBoneActive") );
		}
		if( PlayerPrefs.GetInt("WingedBootsActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("WingedBootsActive") );
		}
		if( PlayerPrefs.GetInt("SnowmanToqueActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("SnowmanToqueActive") );
		}
		
		int itemSlot = 0;
		
		// Cleared so the loop can append slot lines and the final check can tell whether anything
		// was added.
		GameObject.Find("txt_Bonuses").GetComponent<Text>().text = string.Empty;
		// ColorBlock is a struct, so each button's colors are copied, edited and assigned back;
		// editing cb alone would not change the button.
		ColorBlock cb = btn_UltimateSnowball.colors;
		
		cb = btn_UltimateSnowball.colors;
		cb.normalColor = Color.white;
		btn_UltimateSnowball.colors = cb;
		
		cb = btn_UltimateShovel.colors;
		cb.normalColor = Color.white;
		btn_UltimateShovel.colors = cb;
		
		cb = btn_UltimateShield.colors;
		cb.normalColor = Color.white;
		btn_UltimateShield.colors = cb;
		
		
		cb = btn_DogBone.colors;
		cb.normalColor = Color.white;
		btn_DogBone.colors = cb;
		
		cb = btn_WingedBoots.colors;
		cb.normalColor = Color.white;
		btn_WingedBoots.colors = cb;
		
		cb = btn_SnowmanToque.colors;
		cb.normalColor = Color.white;
		btn_SnowmanToque.colors = cb;
		
		// itemSlot counts entries in list order, so slot numbers follow the fixed key order, not
		// the order in which relics were equipped. For example, with shield 3 and snowball 1
		// active, the snowball is Slot 1 and the shield Slot 2.
		foreach(int relicValue in equippedRelic){
			itemSlot++;
			// An active value matches on either the normal or the epic code. The text line is
			// chosen by the owned value in the relic key; if that value is neither code, only the
			// highlight is applied.
			if( relicValue ==1 || relicValue == 100 ){
				cb = btn_UltimateSnowball.colors;
				cb.normalColor = cb.highlightedColor;
				btn_UltimateSnowball.colors = cb;
				
				if(PlayerPrefs.GetInt("PerfectSnowBall") == 1){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Ultimate Snowball</b>\n" +
						"The core of a comet. 15% Chance to freeze.\n";
					
				}
				if(PlayerPrefs.GetInt("PerfectSnowBall") == 100){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": EPIC Ultimate Snowball</b>\n" +
						"The core of a comet. 20% Chance to freeze.\n";
				}
				
			}
			
			if( relicValue == 2 ||  relicValue == 200){
				
				cb = btn_UltimateShovel.colors;
				cb.normalColor = cb.highlightedColor;
				btn_UltimateShovel.colors = cb;
				if(PlayerPrefs.GetInt("UltimateShovel") == 2){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": The Shovel of Kione</b> \n" +
						"Blessed by a goddess of snow. Unlocks barriers and buffs builders.\n";
				}
				if(PlayerPrefs.GetInt("UltimateShovel") == 200){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": The EPIC Shovel of Chione</b>\n" +
						"Blessed by a goddess of snow. Unlocks barriers and buffs builders.\n";
				}
				
			}
			
			
			if( relicValue == 3 || relicValue == 300 ){
				cb = btn_UltimateShield.colors;
				cb.normalColor = cb.highlightedColor;
				btn_UltimateShield.colors = cb;
				
				if(PlayerPrefs.GetInt("UltimateShield") == 3){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Jotun Shield</b> \n" +
						"The lid of a frost giant trashcan. Unlocks frost shield and buffs defenders.\n";
				}
				if(PlayerPrefs.GetInt("UltimateShield") == 300){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": EPIC Jotun Shield</b>\n" +
						"The lid of a frost giant trashcan. Unlocks frost shield and buffs defenders.\n";
				}
			}
			
			
			if( relicValue == 4 || relicValue == 400 ){
				
				cb = btn_DogBone.colors;
				cb.normalColor = cb.highlightedColor;
				btn_DogBone.colors = cb;
				
				if(PlayerPrefs.GetInt("DogBone") == 4){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Dog Bone</b> \n" +
						"A delicious looking dogbone. Improves medics.\n";
				}
				if(PlayerPrefs.GetInt("DogBone") == 400){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": EPIC Dog Bone</b>\n" +
						"A delicious looking dog treat. Saint Bernards love them.\n";
				}
			}
			if( relicValue == 5 || relicValue == 500 ){
				
				cb = btn_WingedBoots.colors;
				cb.normalColor = cb.highlightedColor;
				btn_WingedBoots.colors = cb;
				
				if(PlayerPrefs.GetInt("WingedBoots") == 5){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Mercury's Ice Climbing Boots</b> \n" +
						"Spiky toed boots that improve all soldier speeds. Also perfect for kicking down forts.\n";
				}
				if(PlayerPrefs.GetInt("WingedBoots") == 500){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Mercury's Ice Climbing Boots</b>\n" +
						"Spiky toed boots that improve all soldier speeds. Also perfect for kicking down forts.\n";
				}
			}
			
			
			if( relicValue == 6 || relicValue == 600 ){
				
				cb = btn_SnowmanToque.colors;
				cb.normalColor = cb.highlightedColor;
				btn_SnowmanToque.colors = cb;
				
				if(PlayerPrefs.GetInt("SnowmanToque") == 6){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Abominable Snowman Toque</b> \n" +
						"Improve your snowmen with a toque knitted by a yeti.";
				}
				if(PlayerPrefs.GetInt("SnowmanToque") == 600){
					GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "<b>Slot " + itemSlot+ ": Abominable Snowman Toque</b> \n" +
						"Improve your snowmen with a toque knitted by a yeti.";
				}
			}
			
			
		}
		
		// With no lines added, the text falls back to a no-items message; with one slot
		// configured, a locked second-slot line is appended.
		if( GameObject.Find ("txt_Bonuses").GetComponent<Text>().text == string.Empty){
			GameObject.Find ("txt_Bonuses").GetComponent<Text>().text = "No items equipped";
		} else if( PlayerPrefs.GetInt("ItemSlots") == 1){
			GameObject.Find ("txt_Bonuses").GetComponent<Text>().text +=  "\nSlot 2: Locked. Unlock in the store!";
		}
		
	}
	
	/// <summary>
	/// Toggles one relic in or out of the equipped set; relicType 0 to 5 selects snowball, shovel,
	/// shield, dog bone, boots or toque. It rebuilds the current list from the Active keys in fixed
	/// order, adds the relic's owned value if absent or removes it if present, and drops index 0
	/// when the list exceeds ItemSlots. It then clears all six Active keys, rewrites them from the
	/// list and refreshes the display.
	/// </summary>
	public void activateRelic(int relicType){
		
		// As in displayRelics, the argument is only a starting capacity.
		System.Collections.ArrayList equippedRelic = new System.Collections.ArrayList(PlayerPrefs.GetInt("ItemSlots"));
		
		if( PlayerPrefs.GetInt("PerfectSnowBallActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("PerfectSnowBallActive") );
		}
		if( PlayerPrefs.GetInt("UltimateShovelActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("UltimateShovelActive") );
		}
		if( PlayerPrefs.GetInt("UltimateShieldActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("UltimateShieldActive") );
		}
		if( PlayerPrefs.GetInt("DogBoneActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("DogBoneActive") );
		}
		if( PlayerPrefs.GetInt("WingedBootsActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("WingedBootsActive") );
		}
		if( PlayerPrefs.GetInt("SnowmanToqueActive") > 0 ){
			equippedRelic.Add( PlayerPrefs.GetInt("SnowmanToqueActive") );
		}
		
		// Check if the relic is not active, if so, set it to active
		if(relicType == 0){
			// IndexOf compares the boxed ints by value, so it finds the relic when its active
			// entry equals its owned value.
			if( equippedRelic.IndexOf(PlayerPrefs.GetInt("PerfectSnowBall")) == -1 ){
				equippedRelic.Add( PlayerPrefs.GetInt("PerfectSnowBall" ) );
				
				// Eviction takes index 0, the entry earliest in key order. For example, with two
				// slots and snowball 1 plus shovel 2 active, the list is [1, 2]. Equipping the
				// shield adds 3 to give [1, 2, 3], the count of 3 exceeds 2, so 1 is removed and
				// the shovel and shield stay equipped.
				if(equippedRelic.Count > PlayerPrefs.GetInt("ItemSlots")){
					equippedRelic.RemoveAt(0);
				}
			}
			else { // The relic is already active, so disable it
				// Remove drops the first matching value; each relic appears at most once because
				// each Active key is read once.
				equippedRelic.Remove(PlayerPrefs.GetInt("PerfectSnowBall" ));
				
			}
		}
		if(relicType == 1){
			if( equippedRelic.IndexOf(PlayerPrefs.GetInt("UltimateShovel")) == -1 ){
				equippedRelic.Add( PlayerPrefs.GetInt("UltimateShovel" ) );
				
				if(equippedRelic.Count > PlayerPrefs.GetInt("ItemSlots")){
					equippedRelic.RemoveAt(0);
				}
			}
			else { // The relic is already active, so disable it
				equippedRelic.Remove(PlayerPrefs.GetInt("UltimateShovel" ));
				
			}
		}
		
		if(relicType == 2){ // shield
			if( equippedRelic.IndexOf(PlayerPrefs.GetInt("UltimateShield")) == -1 ){
				equippedRelic.Add( PlayerPrefs.GetInt("UltimateShield" ) );
				
				if(equippedRelic.Count > PlayerPrefs.GetInt("ItemSlots")){
					equippedRelic.RemoveAt(0);
				}
			}
			else { // The relic is already active, so disable it
				equippedRelic.Remove(PlayerPrefs.GetInt("UltimateShield" ));
				
			}
		}
		
		
		if(relicType == 3){ //dogbone
			if( equippedRelic.IndexOf(PlayerPrefs.GetInt("DogBone")) == -1 ){
				equippedRelic.Add( PlayerPrefs.GetInt("DogBone" ) );
				
				if(equippedRelic.Count > PlayerPrefs.GetInt("ItemSlots")){
					equippedRelic.RemoveAt(0);
				}
			}
			else { // The relic is already active, so disable it
				equippedRelic.Remove(PlayerPrefs.GetInt("DogBone" ));
				
			}
		}
		
		
		if(relicType == 4){ // winged boots
			if( equippedRelic.IndexOf(PlayerPrefs.GetInt("WingedBoots")) == -1 ){
				equippedRelic.Add( PlayerPrefs.GetInt("WingedBoots" ) );
				
				if(equippedRelic.Count > PlayerPrefs.GetInt("ItemSlots")){
					equippedRelic.RemoveAt(0);
				}
			}
			else { // The relic is already active, so disable it
				equippedRelic.Remove(PlayerPrefs.GetInt("WingedBoots" ));
				
			}
		}
		
		if(relicType == 5){			
			if( equippedRelic.IndexOf(PlayerPrefs.GetInt("SnowmanToque")) == -1 ){
				equippedRelic.Add( PlayerPrefs.GetInt("SnowmanToque" ) );
				
				if(equippedRelic.Count > PlayerPrefs.GetInt("ItemSlots")){
					equippedRelic.RemoveAt(0);
				}
			}
			else { // The relic is already active, so disable it
				equippedRelic.Remove(PlayerPrefs.GetInt("SnowmanToque" ));
				
			}
		}
		
		
		
		
		
		// All Active keys are zeroed before the rewrite, so anything no longer in the list ends up
		// unequipped.
		PlayerPrefs.SetInt("PerfectSnowBallActive", 0);
		PlayerPrefs.SetInt("UltimateShovelActive", 0);
		PlayerPrefs.SetInt("UltimateShieldActive", 0);
		
		PlayerPrefs.SetInt("DogBoneActive", 0);
		PlayerPrefs.SetInt("WingedBootsActive", 0);
		PlayerPrefs.SetInt("SnowmanToqueActive", 0);
		
		
		// Each list value is mapped back by its normal or epic code, and the Active key receives
		// the relic's current owned value rather than the list entry.
		foreach(int relicValue in equippedRelic){
			if( relicValue ==1 || relicValue == 100 ){
				PlayerPrefs.SetInt("PerfectSnowBallActive" ,PlayerPrefs.GetInt("PerfectSnowBall"));
			}
			
			if( relicValue == 2 ||  relicValue == 200){
				PlayerPrefs.SetInt("UltimateShovelActive" ,PlayerPrefs.GetInt("UltimateShovel"));
			}
			
			if( relicValue == 3 || relicValue == 300 ){
				PlayerPrefs.SetInt("UltimateShieldActive" ,PlayerPrefs.GetInt("UltimateShield"));
			}
			
			
			if( relicValue == 4 || relicValue == 400 ){
				PlayerPrefs.SetInt("DogBoneActive" ,PlayerPrefs.GetInt("DogBone"));
			}
			if( relicValue == 5 || relicValue == 500 ){
				PlayerPrefs.SetInt("WingedBootsActive" ,PlayerPrefs.GetInt("WingedBoots"));
			}
			
			
			if( relicValue == 6 || relicValue == 600 ){
				PlayerPrefs.SetInt("SnowmanToqueActive" ,PlayerPrefs.GetInt("SnowmanToque"));
			}
			
		}
		
		// Refreshes the buttons and slot text from the updated keys.
		displayRelics();
	}
	
	
	/// <summary>
	/// While the lobby button exists and its label is not "Network Lobby", flips the label between
	/// yellow and white on every 30th frame, which makes it blink. At 60 frames per second that is
	/// one flip every half second.
	/// </summary>
	void  Update (){
		if(GameObject.Find("btn_Lobby") != null && GameObject.Find("btn_Lobby").transform.Find("Text").GetComponent<Text>().text != "Network Lobby"){
			if( Time.frameCount % 30 == 0){ // hopefully this makes it slightly less processor intensive. :)
				
				// Reads the color through the cached btn_Lobby but writes through a fresh lookup;
				// both reach the same object unless another object takes that name.
				if(btn_Lobby.transform.Find("Text").GetComponent<Text>().color == Color.yellow){
					GameObject.Find("btn_Lobby").transform.Find("Text").GetComponent<Text>().color = Color.white;
				} else{
					GameObject.Find("btn_Lobby").transform.Find("Text").GetComponent<Text>().color = Color.yellow;
				}
			}
		}
	}
	
	
	/// <summary>
	/// On every physics step, sets each soldier's velocity to 1.4 units per second in the march
	/// direction. Any soldier past x 15 (faction 0) or below -15 (faction 1) is wrapped to 5 units
	/// behind the rearmost soldier, so the column loops without end.
	/// </summary>
	void FixedUpdate (){
		for(int i = 0; i<soldiers.Count; i++){
			GameObject soldier = (GameObject)soldiers[i];
			
			soldier.GetComponent<Rigidbody2D>().velocity = Vector2.right * directionModifier * 1.4f;
			
			if(( marchingFaction == 0 && soldier.transform.localPosition.x > 15) || (marchingFaction == 1 && soldier.transform.localPosition.x < -15) ){
				
				
				// Example for faction 0: a leader at 15.2 with the rearmost soldier at -29.8 is
				// moved to -29.8, then shifted 5 further back to -34.8.
				soldier.transform.localPosition = findLastSoldier().transform.localPosition;
				if( marchingFaction == 0){
					soldier.transform.localPosition = new Vector3(soldier.transform.localPosition.x - 5 , soldier.transform.localPosition.y ,soldier.transform.localPosition.z);
					
				} else{
					soldier.transform.localPosition = new Vector3(soldier.transform.localPosition.x + 5 , soldier.transform.localPosition.y ,soldier.transform.localPosition.z);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Returns the soldier furthest behind: the smallest x for faction 0 and the largest x for
	/// faction 1. It starts from the first list entry, and on a tie the earlier entry is kept.
	/// </summary>
	GameObject findLastSoldier(){
		GameObject lastSoldier = (GameObject)soldiers[0];
		foreach(GameObject soldier in soldiers){
			
			if(( marchingFaction == 0 && soldier.transform.localPosition.x < lastSoldier.transform.localPosition.x) || (marchingFaction == 1 && soldier.transform.localPosition.x > lastSoldier.transform.localPosition.x) ){
				lastSoldier = soldier;
			}
		}
		return lastSoldier;
	}
	
	
	/// <summary>
	/// Loads the NetworkLobby scene with Application.LoadLevel; RouteToLobby loads the same scene
	/// through SceneManager.
	/// </summary>
	public void LoadNetworkLobby (){
		Application.LoadLevel("NetworkLobby");
	}
	/// <summary>
	/// Hides the ASFTF2 button, moves the main menu 10000 units up out of view and shows the level
	/// panel. Only btn_SinglePlayerBackClick moves it back by 10000, so open and back calls must
	/// pair up, or the offset builds up.
	/// </summary>
	public void btn_SinglePlayerOpenLevelClick(){
		btn_ASFTF2.gameObject.SetActive(false);
		Panel_MainMenu.transform.position = new Vector3 (Panel_MainMenu.transform.position.x,Panel_MainMenu.transform.position.y + 10000,0 );
		Panel_SinglePlayerLevelSelect.SetActive(true);
		
		
		if(PlayerPrefs.GetInt("SP_Level1Completed") == 1){
			// Looks up btn_LevelN only after the panel is shown, because GameObject.Find skips
			// inactive objects.
			GameObject.Find("btn_Level1").transform.Find("Image").Find("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		if(PlayerPrefs.GetInt("SP_Level2Completed") == 1){
			GameObject.Find("btn_Level2").transform.Find("Image").Find("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		if(PlayerPrefs.GetInt("SP_Level3Completed") == 1){
			GameObject.Find("btn_Level3").transform.Find("Image").Find("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		if(PlayerPrefs.GetInt("SP_Level4Completed") == 1){
			GameObject.Find("btn_Level4").transform.Find("Image").Find("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		
	}	
	/// <summary>
	/// Uses the same hide-and-move as the other openers, then shows each mode's best time in
	/// seconds when the stored value is above 0, and a no-time message otherwise.
	/// </summary>
	public void btn_SinglePlayerChallengeLevelClick(){
		btn_ASFTF2.gameObject.SetActive(false);
		Panel_MainMenu.transform.position = new Vector3 (Panel_MainMenu.transform.position.x,Panel_MainMenu.transform.position.y + 10000,0 );
		Panel_ChallengeLevelSelect.SetActive(true);
		
		
		if( PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer") > 0){
			GameObject.Find("txt_WideOpen_EndlessWavesTimer").GetComponent<Text>().text = "Your best time: " + PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer") + " seconds";
		} else{
			GameObject.Find("txt_WideOpen_EndlessWavesTimer").GetComponent<Text>().text = "You don't have a time yet.";
		}
		
		if( PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer") > 0){
			GameObject.Find("txt_WideOpen_CrushTheFortTimer").GetComponent<Text>().text = "Your best time: " + PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer") + " seconds";
		} else{
			GameObject.Find("txt_WideOpen_CrushTheFortTimer").GetComponent<Text>().text = "You don't have a time yet.";
		}
		
	}
	
	/// <summary>
	/// For campaign levels 1 to 13, colors Star1 to Star3 white on button btn_CampaignN for each
	/// star reached (stored value at least 1, 2 or 3). A level with no star disables the next
	/// level's button. For example, Campaign_Level4 = 0 leaves its stars as they are and makes
	/// btn_Campaign5 non-interactable.
	/// </summary>
	public void btn_SinglePlayerCampaignLevelClick(){
		btn_ASFTF2.gameObject.SetActive(false);
		Panel_MainMenu.transform.position = new Vector3 (Panel_MainMenu.transform.position.x,Panel_MainMenu.transform.position.y + 10000,0 );
		Panel_CampaignLevelSelect.SetActive(true);
		
		
		string buttonName = "btn_Campaign";
		int campaignLevel = 1;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			// This method never sets interactable back to true, so a button disabled here stays
			// disabled until something else changes it.
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 2;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		buttonName = "btn_Campaign";
		campaignLevel = 3;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 4;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 5;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 6;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 7;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 8;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 9;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 10;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 11;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		campaignLevel = 12;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
		} else{
			GameObject.Find(buttonName + (campaignLevel+1)).GetComponent<Button>().interactable = false;
		}
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
		
		buttonName = "btn_Campaign";
		// Level 13 has no following button, so its no-star case disables nothing.
		campaignLevel = 13;
		
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 1){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star1").GetComponent<Image>().color = Color.white;
			
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 2){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star2").GetComponent<Image>().color = Color.white;
		}
		if(PlayerPrefs.GetInt("Campaign_Level" + campaignLevel) >= 3){
			GameObject.Find(buttonName + campaignLevel).transform.Find("Star3").GetComponent<Image>().color = Color.white;
		}
		
	}
	
	
	/// <summary>
	/// Hides the main menu and the store, about and ASFTF2 buttons, shows the relic panel and hides
	/// all six relic images. It then reveals the image matching relicValue and sets the title and
	/// description. relicValue takes a normal code from 1 to 6 or an epic code from 100 to 600; the
	/// epic code changes only the title wording. Any other value leaves all images hidden and the
	/// texts unchanged.
	/// </summary>
	public void Panel_RelicInformationShow(int relicValue){
		Panel_MainMenu.SetActive(false);
		btn_Store.gameObject.SetActive(false);
		btn_AboutMe.gameObject.SetActive(false);
		btn_ASFTF2.gameObject.SetActive(false);
		Panel_RelicInformation.SetActive(true);
		
		Panel_RelicInformation.transform.Find("btn_UltimateSnowball").gameObject.SetActive(false);
		Panel_RelicInformation.transform.Find("btn_UltimateShovel").gameObject.SetActive(false);
		Panel_RelicInformation.transform.Find("btn_UltimateShield").gameObject.SetActive(false);
		Panel_RelicInformation.transform.Find("btn_DogBone").gameObject.SetActive(false);
		Panel_RelicInformation.transform.Find("btn_Snowboots").gameObject.SetActive(false);
		
		Panel_RelicInformation.transform.Find("btn_Toque").gameObject.SetActive(false);
		
		
		if(relicValue == 1 || relicValue == 100 ){
			Panel_RelicInformation.transform.Find("btn_UltimateSnowball").gameObject.SetActive(true);
			Panel_RelicInformation.transform.Find("txt_RelicInformationTitle").GetComponent<Text>().text = "You found " + (relicValue == 100 ? " an epic ": "the") + " Heart of a Comet!";
			
			Panel_RelicInformation.transform.Find("txt_RelicInformationDescription").GetComponent<Text>().text = "A perfect snowball forged from the remains of a fallen comet." +
				"\n\nWhen equipped, every snowball has a chance to freeze the enemy." +
				"\n\nGrants your soldiers unlimited ammo when activated.";
		}
		
		if(relicValue == 2 || relicValue == 200 ){
			Panel_RelicInformation.transform.Find("btn_UltimateShovel").gameObject.SetActive(true);
			Panel_RelicInformation.transform.Find("txt_RelicInformationTitle").GetComponent<Text>().text = "You found the " + (relicValue == 200 ? "epic ": string.Empty) +  " Shovel of Kione!";
			Panel_RelicInformation.transform.Find("txt_RelicInformationDescription").GetComponent<Text>().text = "A shovel said to be blessed by a goddess of snow." +
				"\n\nYour builders are buffed when equipped." +
				"\n\nSummons a magic shovel that will build and repair structures when activated.";
		}
		
		if(relicValue == 3 || relicValue == 300){
			Panel_RelicInformation.transform.Find("btn_UltimateShield").gameObject.SetActive(true);
			Panel_RelicInformation.transform.Find("txt_RelicInformationTitle").GetComponent<Text>().text = "You found " + (relicValue == 300 ? "an epic " : "a ") + " Jotun Shield!";
			Panel_RelicInformation.transform.Find("txt_RelicInformationDescription").GetComponent<Text>().text = "A garbage can lid said to be owned by a frost giant." +
				"\n\nBuffs your defenders when equipped." +
				"\n\nBriefly grants your army invulnerability when activated.";
		}
		
		
		if(relicValue == 4 || relicValue == 400){
			Panel_RelicInformation.transform.Find("btn_DogBone").gameObject.SetActive(true);
			Panel_RelicInformation.transform.Find("txt_RelicInformationTitle").GetComponent<Text>().text = "You found " + (relicValue == 400 ? " an epic " : " a ") + " Dogbone!";
			Panel_RelicInformation.transform.Find("txt_RelicInformationDescription").GetComponent<Text>().text = "A dog treat made from a secret yeti recipe." +
				"\n\nBuffs your medics when equipped. Increases heal and defrosting frequency." +
				"\n\nGives the targeted soldier a dogbone when activated.  Medics will pause and escort all soldiers with dogbones." ;
			
		}
		
		if(relicValue == 5 || relicValue == 500){
			Panel_RelicInformation.transform.Find("btn_Snowboots").gameObject.SetActive(true);
			Panel_RelicInformation.transform.Find("txt_RelicInformationTitle").GetComponent<Text>().text = "You found " + (relicValue == 500 ? " the epic " : "the") + " Winged Ice Climbing Boots!";
			Panel_RelicInformation.transform.Find("txt_RelicInformationDescription").GetComponent<Text>().text = "Mercury's snow boots. The spiky toes give good traction and are great at destroying forts." +
				"\n\nIncreases soldier speed and kicking damage.." +
				"\n\nBriefly doubles all soldier speeds when activated" ;
			
		}
		
		
		if(relicValue == 6 || relicValue == 600){
			Panel_RelicInformation.transform.Find("btn_Toque").gameObject.SetActive(true);
			Panel_RelicInformation.transform.Find("txt_RelicInformationTitle").GetComponent<Text>().text = "You found " + (relicValue == 600 ? " the epic " : "the") + " Toque of sacrifice!";
			Panel_RelicInformation.transform.Find("txt_RelicInformationDescription").GetComponent<Text>().text = "A yeti fur toque." +
				"\n\nBuffs your snowmen when equipped." +
				"\n\nSlowly sacrifices a snowman for a massive energy boost when activated." ;
		}
	}
	
	/// <summary>
	/// Opens at most one relic announcement per call. It checks the pending flags in fixed order,
	/// marks the one shown with 2, and returns whether the panel was opened, so repeated calls step
	/// through all pending finds.
	/// </summary>
	public bool determineRelicInformationToShow(){
		// These start at 0 and if the player has a relic, they are moved to 1 (in challenge levels or campaign). When the player goes to the main menu, they are shown at that screen. Once shown they are set to 2.
		PlayerPrefs.SetInt("InitialWingedBoots",2);
		
		bool foundRelic= false;
		if(PlayerPrefs.GetInt("InitialPerfectSnowBall") == 1){
			// Passes the normal code, so from this method the panel shows the non-epic title.
			Panel_RelicInformationShow(1);
			foundRelic= true  ;
			PlayerPrefs.SetInt("InitialPerfectSnowBall",2);
		}
		
		else if(PlayerPrefs.GetInt("InitialUltimateShovel") == 1){
			Panel_RelicInformationShow(2);
			PlayerPrefs.SetInt("InitialUltimateShovel",2);
			foundRelic= true  ;
		}
		else if(PlayerPrefs.GetInt("InitialUltimateShield") == 1){
			Panel_RelicInformationShow(3);
			PlayerPrefs.SetInt("InitialUltimateShield",2);
			foundRelic= true  ;
		}
		else if(PlayerPrefs.GetInt("InitialDogBone") == 1){
			Panel_RelicInformationShow(4);
			PlayerPrefs.SetInt("InitialDogBone",2);
			foundRelic= true  ;
		}
		
		else if(PlayerPrefs.GetInt("InitialWingedBoots") == 1){
			Panel_RelicInformationShow(5);
			PlayerPrefs.SetInt("InitialWingedBoots",2);
			foundRelic= true  ;
		}
		
		else if(PlayerPrefs.GetInt("InitialSnowmanToque") == 1){
			Panel_RelicInformationShow(6);
			PlayerPrefs.SetInt("InitialSnowmanToque",2);
			foundRelic= true  ;
		}
		
		return foundRelic;
	}
	
	/// <summary>
	/// If another relic is pending, the panel is refilled for it and stays open. Only when none
	/// remain is the menu restored and a DiscoveredRelic analytics event sent. The store button
	/// stays hidden in both paths.
	/// </summary>
	public void btn_RelicInformationBackClick(){
		if(determineRelicInformationToShow() ){
			//do nothing
		} else {
			Panel_MainMenu.SetActive(true);
			Panel_RelicInformation.SetActive(false);
			btn_Store.gameObject.SetActive(false);
			btn_AboutMe.gameObject.SetActive(true);
			btn_ASFTF2.gameObject.SetActive(true);
			Analytics.CustomEvent("DiscoveredRelic");
		}
		
		
	}
	
	/// <summary>
	/// Closes the about panel and restores the main menu and the about button; the store button
	/// stays hidden.
	/// </summary>
	public void btn_AboutDaltaNixBackClick(){
		Panel_AboutMe.SetActive(false);
		Panel_MainMenu.SetActive(true);
		btn_Store.gameObject.SetActive(false);
		btn_AboutMe.gameObject.SetActive(true);
		
	}
	
	/// <summary>
	/// Only shows the about panel; the main menu stays active behind it.
	/// </summary>
	public void btn_AboutMeClick(){
		Panel_AboutMe.SetActive(true);
	}
	
	
	/// <summary>
	/// Reverses the level-select openers: moves the menu 10000 units back down, closes all three
	/// level panels and shows the ASFTF2 button again.
	/// </summary>
	public void btn_SinglePlayerBackClick(){
		Panel_MainMenu.transform.position = new Vector3 (Panel_MainMenu.transform.position.x,Panel_MainMenu.transform.position.y -10000,0 );
		Panel_SinglePlayerLevelSelect.SetActive(false);
		Panel_CampaignLevelSelect.SetActive(false);
		Panel_ChallengeLevelSelect.SetActive(false);
		btn_ASFTF2.gameObject.SetActive(true);
	}
	public void btn_StoreClick(){
	}
	
	public void btn_StoreBackClick(){
	}
	
	
	/// <summary>
	/// Does nothing when locked; otherwise starts Social authentication, and the callback runs
	/// later. On success it sets GooglePlayActive to 1, stores and shows the user name, moves the
	/// login button 10000 units right out of view, enables leaderboard and achievements, and hides
	/// four stats texts. On failure it sets GooglePlayActive to 0 and hides the name; Awake and
	/// Start read this flag on later visits.
	/// </summary>
	public void googlePlayAuthenticate(){
		if( !locked ){
			Social.localUser.Authenticate((bool success) => {
				if(success) {
					Debug.Log ("Authentication successful");
					PlayerPrefs.SetInt("GooglePlayActive", 1);
					
					// This string is only written to the log.
					string userInfo = Social.localUser.userName + " | \nUser ID: " + Social.localUser.id;
					Debug.Log(userInfo);
					PlayerPrefs.SetString("GooglePlayName" , Social.localUser.userName);
					txt_PlayerName.enabled = true;
					txt_PlayerName.text = Social.localUser.userName;
					
					btn_GooglePlayLogin.transform.position = new Vector3( btn_GooglePlayLogin.transform.position.x + 10000 , btn_GooglePlayLogin.transform.position.y ,btn_GooglePlayLogin.transform.position.z);
					
					btn_Leaderboard.interactable = true;
					btn_Achievements.interactable = true;
					
					// The stats text objects must be active when the callback runs; otherwise
					// GameObject.Find returns null and the call chain throws.
					GameObject.Find("txt_Stats_MultiPlayer").GetComponent<Text>().enabled = false;
					GameObject.Find("txt_Stats_SinglePlayer").GetComponent<Text>().enabled = false;
					
					GameObject.Find("txt_Stats_SinglePlayerWon").GetComponent<Text>().enabled = false;
					GameObject.Find("txt_Stats_MultiPlayerWon").GetComponent<Text>().enabled = false;
					
					
					
				} else {
					PlayerPrefs.SetInt("GooglePlayActive", 0);
					Debug.Log ("Authentication failed");
					
					txt_PlayerName.enabled = false;
				}
			});
		}
	}
	
	/// <summary>
	/// Both open Social platform screens; their buttons are enabled only after a successful
	/// sign-in.
	/// </summary>
	public void showLeaderBoard(){
		Social.ShowLeaderboardUI();
	}
	
	public void showAchievements(){
		Social.ShowAchievementsUI();
	}
	
	
	/// <summary>
	/// Builds the scene name from the number, so 3 loads ASFTF_Campaign_3; that scene has to be in
	/// the build.
	/// </summary>
	public void LoadSinglePlayerCampaign(int campaignLevel){
		Application.LoadLevel("ASFTF_Campaign_" + campaignLevel);
	}
	/// <summary>
	/// Each loader maps one button to a fixed scene name through Application.LoadLevel.
	/// </summary>
	public void LoadSinglePlayerLevel1(){
		Application.LoadLevel("ASFTF_SP_Level1");
	}
	
	
	public void LoadSinglePlayerLevel2(){
		Application.LoadLevel("ASFTF_SP_Level2");
	}
	public void LoadSinglePlayerLevel3(){
		Application.LoadLevel("ASFTF_SP_Level3");
	}
	
	public void LoadSinglePlayerLevel4(){
		Application.LoadLevel("ASFTF_SP_Level4");
	}
	public void LoadSinglePlayerWideOpenSmall(){
		Application.LoadLevel("ASFTF_SP_WideOpen_Small");
	}
	
	public void LoadSinglePlayerWideOpen(){
		Application.LoadLevel("ASFTF_SP_WideOpen");
	}
	
	public void LoadSinglePlayerTwoHills(){
		Application.LoadLevel("ASFTF_SP_TwoHills");
	}
	
	public void LoadSinglePlayerBigHill(){
		Application.LoadLevel("ASFTF_SP_BigHill");
	}
	
	public void LoadSinglePlayerWideOpenEndlessBlue(){
		Application.LoadLevel("ASFTF_SP_WideOpen_Endless_Blue");
	}
	
	public void LoadSinglePlayerWideOpenCrushTheFort(){
		Application.LoadLevel("ASFTF_SP_WideOpen_CrushTheFort");
	}
	
	/// <summary>
	/// Grows the hovered button to 120 by 120; MainMenuButtonOut sets it to 100 by 100.
	/// </summary>
	public void MainMenuButtonOver(Button currentButton) {
		
		RectTransform trans = currentButton.GetComponent<RectTransform>();
		trans.sizeDelta = new Vector2(120f, 120f);
	}
	
	public void MainMenuButtonOut(Button currentButton) {
		RectTransform trans = currentButton.GetComponent<RectTransform>();
		trans.sizeDelta = new Vector2(100f, 100f);
	}
	
	
	/// <summary>
	/// Flips Music between 0 and 1, mutes or unmutes the music source and tints the icon. A missing
	/// key reads as 0 here, so the first click turns music on. Start applies the same mute and
	/// color when the value is 0.
	/// </summary>
	public void toggleMusic(){
		if( PlayerPrefs.GetInt("Music") == 0){
			PlayerPrefs.SetInt("Music",1);
			musicAudioSource.mute = false;
			btn_Music.transform.Find("Music").GetComponent<Image>().color = new Color (0,0,0,1);
			
		} else{
			PlayerPrefs.SetInt("Music",0);
			musicAudioSource.mute = true;
			btn_Music.transform.Find("Music").GetComponent<Image>().color = new Color (255,0,0,1);
			
		}
	}
	
	
	/// <summary>
	/// Flips Sound and sets the global AudioListener.volume to 1 or 0, with the sound-waves image
	/// following it; Start applies the same settings when the value is 0.
	/// </summary>
	public void toggleSound(){
		if( PlayerPrefs.GetInt("Sound") == 0){
			PlayerPrefs.SetInt("Sound",1);
			AudioListener.volume = 1f;
			btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image> ().enabled = true;
			
			
			
		} else{
			PlayerPrefs.SetInt("Sound",0);
			AudioListener.volume = 0f;
			btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image> ().enabled = false;
			
		}
	}
	
	/// <summary>
	/// Uses the same default of 1 as Start, so a missing key counts as on and the first click turns
	/// it off and shows red text.
	/// </summary>
	public void toggleChallengeMode(){
		if( PlayerPrefs.GetInt("ChallengeModeOn",1) == 1){
			PlayerPrefs.SetInt("ChallengeModeOn",0);
			
			btn_ToggleChallengeMode.transform.GetChild(0).GetComponent<Text>().color = Color.red;
			
			
		} else{
			btn_ToggleChallengeMode.transform.GetChild(0).GetComponent<Text>().color = Color.black;
			
			PlayerPrefs.SetInt("ChallengeModeOn",1);
			
		}
	}
	
	
	
	
	/// <summary>
	/// Opens a fixed store page address through Application.OpenURL.
	/// </summary>
	public void ASFTF2Click(){
		Application.OpenURL("market://details?id=com.example.asftf2");
	}
	
	/// <summary>
	/// Opens a fixed support page address through Application.OpenURL.
	/// </summary>
	public void PrivacyPolicyClick(){
		Application.OpenURL("http://www.studio.example/asftf/support/");
	}
	
	
}
