using UnityEngine;

/// <summary>
/// Scene-wide controller for one round: sets default prefs, spawns missing persistent managers,
/// sets game speed, handles pause toggling, and loads the summary or fail screen when the round
/// ends.
/// </summary>
public class GameManagerScript : MonoBehaviour 
{
	/// <summary>
	/// Each prefab in these lists is spawned only if no object with its tag exists yet, so every
	/// tag should be unique to one prefab or the second one is skipped.
	/// </summary>
	public Transform[] m_GlobalObjectList;						
	/// <summary>
	/// Spawned fresh on every gameplay scene load, unlike the tag-checked lists.
	/// </summary>
	public Transform[] m_LevelObjectList;						
	public Transform[] m_iOSObjectList;							
	public Transform[] m_FreeiOSObjectList;						
	public Transform[] m_AndroidObjectList;						
	public Transform[] m_FreeAndroidObjectList;					
	
	public string m_NextLevel;									//name of the next level to load after the summary

	private bool m_RoundOver;									//whether the round is over
	private float m_RoundSummaryTimer;							//timer that counts down before starting the round summary
	private float m_RoundSummaryTime = 2.5f;						//time to wait before starting the round summary
	private bool m_IsPaused;									//check if the game is currently paused
	public float m_PauseTime = 0.1f;							//time at which the blur happens when pausing
	private float m_PauseTimer;									//pause timer for the blur effect
	/// <summary>
	/// Pausing toggles Time.timeScale between this value and zero, so it has to match the scale in
	/// effect when the game is running.
	/// </summary>
	private float m_CurrentTimeScale = 1.0f;					//current timescale (physics speed)
	/// <summary>
	/// Used for gameplay scenes only; menu and cinema scenes always run at 1.0.
	/// </summary>
	public float m_GameTimeScale = 1.3f;						//desired game timescale (physics speed)
	
	//-----------------------------------------------------------------------------------------------------------------------
	
// Use this for initialization
	void Start () 
	{	
		//if the player hasn't set any audio options yet, then set them now
		if(PlayerPrefs.GetString("DogPile_Pref_Sounds", "Invalid") == "Invalid")
			PlayerPrefs.SetString("DogPile_Pref_Sounds", "On");
		// Defaults are written only when the key is missing, so a player's "Off" choice survives
		// restarts.
		if(PlayerPrefs.GetString("DogPile_Pref_Music", "Invalid") == "Invalid")
			PlayerPrefs.SetString("DogPile_Pref_Music", "On");
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Awake
	void Awake()
	{
		//initialize the encrypted key list
		EncryptedPlayerPrefs.keys = new string[5];
		// Key strings for EncryptedPlayerPrefs are set here in Awake, so any encrypted read or
		// write has to come after this.
		EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
		EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
		EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
		EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
		EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

		//initialize some pickup info
		PlayerPrefs.SetInt("DogPile_Pref_PegLights", 0);
		// The per-round match count is reset each time a scene with this manager wakes, before any
		// round can add to it.
		EncryptedPlayerPrefs.SetInt("DogPile_Pref_RoundDogsMatched", 0);
		
		//add listeners to the messenger system
		Messenger<string>.AddListener("loadlevel", OnLoadLevel);
		// Every listener added here is removed in OnDisable; the two lists must stay in step or
		// stale handlers stay registered after the object goes.
		Messenger.AddListener("togglepause", OnTogglePause);
		Messenger.AddListener("roundstart", OnRoundStart);
		Messenger<bool>.AddListener("roundend", OnRoundEnd);
		
		//For every global object 
		foreach(Transform globalObject in m_GlobalObjectList)
		{
			//find it in the scene already
			GameObject existingObject = GameObject.FindWithTag(globalObject.tag);
			//if it doesn't exist yet
			if(existingObject == null)
			{
				//create the global object
				Instantiate(globalObject);
			}
		}
		//for every Android specific object
		foreach(Transform androidObject in m_AndroidObjectList)
		{
			//find it in the scene already
			GameObject existingObject = GameObject.FindWithTag(androidObject.tag);
			//if it doesn't exist yet
			if(existingObject == null)
			{
				//create the android object
				Instantiate(androidObject);
			}
		}
		//for every free version Android specific object
		foreach(Transform androidObject in m_FreeAndroidObjectList)
		{
			//if its an adManager and the player has already purchased dogbones
			if(androidObject.tag == "AdManager" && EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneIAP", -1) > 0)
			{
				//no ads for players who purchased dogbones
				continue;
			}
			
			//find the free only android object
			GameObject existingObject = GameObject.FindWithTag(androidObject.tag);
			//if one doesn't already exist in the scene
			if(existingObject == null)
			{
				//create the free only android object
				Instantiate(androidObject);
			}
		}
		
		//set the timescale
		SetTimeScale();
		
		//if we are not in the menu
		if(Application.loadedLevelName.IndexOf("DogPile_Menu") == -1 && Application.loadedLevelName.IndexOf("DogPile_Cinema") == -1)
		{
			//Load the hud
			Application.LoadLevelAdditive("DogPile_AddMenu_Hud");
			
			//Instantiate those local objects
			foreach(Transform levelObject in m_LevelObjectList)
			{
				//create the level object
				Instantiate(levelObject);
			}
		}
		else if(Application.loadedLevelName.IndexOf("_LevelSelect") != -1)
		{
			//remember this level select, just in case
			PlayerPrefs.SetString("DogPile_Pref_LastLevelSelect", Application.loadedLevelName);
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnDisable
	void OnDisable()
	{
		//remove the listeners from the messenger system
		Messenger<string>.RemoveListener("loadlevel", OnLoadLevel);
		// Must mirror the AddListener calls in Awake.
		Messenger.RemoveListener("togglepause", OnTogglePause);
		Messenger.RemoveListener("roundstart", OnRoundStart);
		Messenger<bool>.RemoveListener("roundend", OnRoundEnd);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void SetTimeScale()
	{
		//if we aren't in the menu
		if(Application.loadedLevelName.IndexOf("DogPile_Menu") == -1 && Application.loadedLevelName.IndexOf("DogPile_Cinema") == -1)
		{
			//speed up the physics
			m_CurrentTimeScale = m_GameTimeScale;
			// Both fields are set together because OnTogglePause reads m_CurrentTimeScale to
			// restore the running speed.
			Time.timeScale = m_GameTimeScale;
		}
		else
		{
			//Slow down the physics
			m_CurrentTimeScale = 1.0f;
			// Menus run at normal speed; only gameplay scenes are sped up.
			Time.timeScale = 1.0f;
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLoadLevel
	void OnLoadLevel(string levelName)
	{
		//if the game is still paused
		if(m_IsPaused)
		{
			//unpause the game
			m_IsPaused = false;
			// Only resets to 1, not to the game speed; OnLevelWasLoaded then sets the proper scale
			// for the new scene.
			Time.timeScale = 1;
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnRoundStart
	void OnRoundStart()
	{
		//mark the round as not over
		m_RoundOver = false;
		
		//store the loaded level as the last round played
		PlayerPrefs.SetString("DogPile_Pref_LastLevel", Application.loadedLevelName);
		
		//reset some per round pickup info
		PlayerPrefs.SetFloat("DogPile_Pref_RemainingTime", 0.0f);
		// Cleared at round start so a failed or abandoned round never shows the previous round's
		// score.
		PlayerPrefs.SetInt("DogPile_Pref_TotalScore", 0);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnRoundEnd
	void OnRoundEnd(bool success)
	{
		//mark the round as over
		m_RoundOver = true;
		
		//if the game is made for Kongregate
		if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			// Runs only on web player builds; other platforms skip straight to recording the
			// result.
			bool startedInKongregate = false;
			
			//if the game is NOT within Kongregate, then we should bonk them on the head
			if(Application.absoluteURL.IndexOf("kongregate.com") == -1)
			{
				//nice try, but you can't cheat Kongregate, you silly human
				startedInKongregate = true;
			}
			
			//so if someone is trying to pirate this clonk clone
			if(startedInKongregate)
			{
				//bonk them on the head
				Application.ExternalEval("top.location.href=\"http://www.kongregate.com/\";");
				//and nuke this game instance
				Destroy(gameObject);
			}
		}
		//if this specific level is finished
		if(success)
		{
			//add the dogs matched this round to the total
			EncryptedPlayerPrefs.SetInt("DogPile_Pref_TotalDogsMatched", 
				EncryptedPlayerPrefs.GetInt("DogPile_Pref_TotalDogsMatched", 0) + 
				EncryptedPlayerPrefs.GetInt("DogPile_Pref_RoundDogsMatched", 0));
			
			//store some per round pickup info
			PlayerPrefs.SetFloat("DogPile_Pref_RemainingTime", 
				GameObject.FindWithTag("Timer").GetComponent<TimerScript>().GetTimeRemaining());
			// Needs objects tagged "Timer" and "Score" with these components in the scene; if
			// either is missing, FindWithTag returns null and the call throws.
			PlayerPrefs.SetInt("DogPile_Pref_TotalScore", 
				GameObject.FindWithTag("Score").GetComponent<ScoreScript>().GetTotalScore());
			
			//set the current level as completed
			PlayerPrefs.SetInt(Application.loadedLevelName, 1);
			
			//start the timer
			m_RoundSummaryTimer = m_RoundSummaryTime;
		}
		else
		{
			//set some per round pickup info
			PlayerPrefs.SetFloat("DogPile_Pref_RemainingTime", 0.0f);
			// A failed round stores zero so the summary never shows stale values; no summary timer
			// is started on this path.
			PlayerPrefs.SetInt("DogPile_Pref_TotalScore", 0);
			
			//load the summary
			Application.LoadLevelAdditiveAsync("DogPile_Menu_FailSummaryMenu");
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnTogglePause
	void OnTogglePause()
	{
		//toggle the pause bool
		m_IsPaused = !m_IsPaused;
			
		//calculate the new time scale
		Time.timeScale = m_CurrentTimeScale - Time.timeScale;
				
		//message out this pause toggle
		if(m_IsPaused)
		{
			//broadcast the start pause message
			Messenger.Broadcast("pausegame");
		}
		else
		{
			//broacast the end pause message
			Messenger.Broadcast("unpausegame");
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLevelWasLoaded
	void OnLevelWasLoaded(int levelIndex)
	{
		//the game is no longer paused
		m_IsPaused = false;
		
		// Any pause is dropped on a scene change, so the scale is rebuilt from the scene name
		// rather than kept.
		SetTimeScale();
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnApplicationPause
	void OnApplicationPause(bool pause)
	{
		//if we are pausing the game
		if(pause)
		{
			//if this isn't a transition to the summary scene && the game isn't already paused && we aren't in the menu
			if(!m_RoundOver && !m_IsPaused && Application.loadedLevelName.IndexOf("DogPile_Menu") == -1)
			{
				//pause the game
				OnTogglePause();
			}
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Update
	void Update()
	{	
		//if the round is over
		if(m_RoundOver)
		{
			//if the summary timer is positive
			if(m_RoundSummaryTimer > 0.0f)
			{
				//count down
				m_RoundSummaryTimer -= Time.deltaTime;
				//if the timer expires
				if(m_RoundSummaryTimer <= 0.0f)
				{
					//check if this is the 960 X 640 verson of the game and load the right scripts
					if(Screen.width > 800.0f)
					{
						//load the summary HD menu
						Application.LoadLevelAdditiveAsync("DogPile_Menu_SummaryHDMenu");
					}
					else
					{
						//load the summary menu
						Application.LoadLevelAdditiveAsync("DogPile_Menu_SummaryMenu");
					}
				}
			}
		}
	}
}
