using UnityEngine;

/// <summary>
/// Persistent scene loader: resolves keywords like "NextLevel" to a scene name, shows a fading load
/// screen and optional tutorial, waits briefly, then loads the scene asynchronously.
/// </summary>
public class LoadManagerScript : MonoBehaviour 
{	
	/// <summary>
	/// One step in the level chain; the next level's name is also what GetRequiredLevel searches to
	/// find the level that unlocks it.
	/// </summary>
	[System.Serializable]
	public class LevelProgressionInfo
	{
		public string m_LevelName;
		public string m_NextLevelName;
	}

	/// <summary>
	/// A stage's total score is the sum of the high scores of the levels listed here.
	/// </summary>
	[System.Serializable]
	public class StageProgressionInfo
	{
		public string m_StageName;
		public LevelProgressionInfo[] m_LevelProgressionList;
	}
	
	[System.Serializable]
	public class LoadTextureInfo
	{
		/// <summary>
		/// Matched as a substring anywhere in the scene name, not only at the start; if several
		/// match, the last one in the list wins.
		/// </summary>
		public string m_LoadedLevelPrefix;							//unique prefix for the loaded level
		public Texture m_LoadTexture;								//texture to display while loading the level
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	public StageProgressionInfo[] m_StageProgressionList;			//list of each level, along with which level comes next
	
	/// <summary>
	/// With no match, the background keeps whatever texture and visibility it had before.
	/// </summary>
	public LoadTextureInfo[] m_LoadTextureList;						//list of textures to display while loading the level
	/// <summary>
	/// Must not be empty while a child is tagged "LoadTutorial"; Random.Range would return 0 and
	/// indexing would throw.
	/// </summary>
	public Texture[] m_TutorialTextureList;							//list of textures to display when we're loading a level for the first time
	
	/// <summary>
	/// Used as a per-frame step with no deltaTime, so 15 reaches full opacity in one frame and the
	/// fade speed depends on frame rate.
	/// </summary>
	public float m_FadeRate = 15.0f;								//how quickly to fade the load screen on/off
	private float m_CurrentFadeAlpha;								//current alpha for opacity of the loading level screen
	private float m_DesiredFadeAlpha;								//desired alpha for opacity of the loading level screen
	
	/// <summary>
	/// Cleared once its scene has loaded.
	/// </summary>
	private string m_LastLoadLevelName = string.Empty;				//last loaded level
	private string m_LoadLevelName = string.Empty;					//current level to load
	/// <summary>
	/// Loading waits this long after a request so the load screen can draw first.
	/// </summary>
	private float m_LoadLevelTimer;									//timer to hold off loading the next level
	
	/// <summary>
	/// Updated whenever the main menu, stage select or a level select loads, so leaving the store
	/// returns there.
	/// </summary>
	private string m_LeaveStoreMenuLevel = "DogPile_Menu_MainMenu";	//level to return to upon exiting out of the store
	
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Start
	void Start () 
	{
		//make sure this load screen doesn't get destroyed
		DontDestroyOnLoad(transform.gameObject);
		
		//add listeners to the messenger system
		Messenger<string>.AddListener("loadlevel", OnLoadLevel);
		// Both handlers stay registered for the life of this persistent object.
		Messenger<bool>.AddListener("roundend", OnRoundEnd);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLoadLevel
	void OnLoadLevel(string levelName)
	{
		//set the frames until we want to load the level
		m_LoadLevelTimer = 0.15f;
		//store the level to load
		m_LoadLevelName = levelName;
		
		//if this is the level select request
		if(m_LoadLevelName == "LevelSelect")
		{
			//Use the last level select
			m_LoadLevelName = PlayerPrefs.GetString("DogPile_Pref_LastLevelSelect");
		}
		//if this is for retrying the current level
		else if(m_LoadLevelName == "Replay" || m_LoadLevelName == "Retry")
		{
			//for replaying the current level
			m_LoadLevelName = Application.loadedLevelName;
		}
		//if this is for replaying the last level played
		else if(m_LoadLevelName == "ReplayLast")
		{
			//for replaying the last played level
			m_LoadLevelName = PlayerPrefs.GetString("DogPile_Pref_LastLevel");
		}		
		//if this is for playing the level after the last level played
		else if(m_LoadLevelName == "NextLevel")
		{
			//for playing the level after the last played level
			m_LoadLevelName = GetNextLevel(PlayerPrefs.GetString("DogPile_Pref_LastLevel"));
		}
		//if this is for leaving the store
		else if(m_LoadLevelName == "LeaveStore")
		{
			//return to whatever menu the player was in before (main menu or a level select)
			m_LoadLevelName = m_LeaveStoreMenuLevel;
		}
		
		// The keywords are resolved first, because texture and tutorial choices test the final
		// scene name.
		Texture loadTexture = null;
		//for every load texture
		foreach(LoadTextureInfo loadInfo in m_LoadTextureList)
		{
			//if the level we are going to load starts with this type of level prefix
			if(m_LoadLevelName.IndexOf(loadInfo.m_LoadedLevelPrefix) != -1)
			{
				//set the load texture accordingly
				loadTexture = loadInfo.m_LoadTexture;
			}
		}
		
		//mark that this load level screen needs to be totally visible
		m_DesiredFadeAlpha = 1.0f;
		
		//for every child transform
		foreach(Transform guiTransform in transform)
		{
			//mark the gui's transparency as not visible
			m_CurrentFadeAlpha = 0.0f;
			// Alpha is reset to 0 on every child, then Update fades it in toward 1.
			UpdateAlpha(guiTransform, m_CurrentFadeAlpha);
			
			//if this is the background
			if(guiTransform.transform.tag == "LoadBackground")
			{
				//if we found a valid load texture
				if(loadTexture)
				{
					//set the gui's texture
					guiTransform.guiTexture.texture = loadTexture;
					//mark the gui as enabled
					guiTransform.guiTexture.enabled = true;					
				}
			}
			//if this is the tutorial
			else if(guiTransform.transform.tag == "LoadTutorial")
			{
				//pick a random tutorial texture
				guiTransform.guiTexture.texture = 
					m_TutorialTextureList[Random.Range(0, m_TutorialTextureList.Length)];
				//set whether the tutorial text is enabled
				guiTransform.guiTexture.enabled = Application.loadedLevelName.IndexOf("DogPile_Menu") != -1 &&
					m_LoadLevelName.IndexOf("DogPile_Menu") == -1 &&		//menu to level
					m_LoadLevelName.IndexOf("_Level") != -1;
			}
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnRoundEnd
	void OnRoundEnd(bool success)
	{
		//if we beat the level
		if(success)
		{
			//if there's at least one stage set up
			if(m_StageProgressionList.Length > 0)
			{
				//for every stage
				foreach(StageProgressionInfo stageInfo in m_StageProgressionList)
				{
					//if there's a lvel progression set up
					if(stageInfo.m_LevelProgressionList.Length > 0)
					{
						//for every level in the stage
						foreach(LevelProgressionInfo levelInfo in stageInfo.m_LevelProgressionList)
						{
							//skip the current level
							if(levelInfo.m_LevelName == Application.loadedLevelName)
								continue;
							
							//if the bonus pickup for this level is active
							if(PlayerPrefs.GetInt(levelInfo.m_LevelName + "DogPile_Pref_BonePickups0", 0) == 1)
								//check it off, dear God.
								PlayerPrefs.SetInt(levelInfo.m_LevelName + "DogPile_Pref_BonePickups0", 0);
							//if the bonus pickup for this level is active
							else if(PlayerPrefs.GetInt(levelInfo.m_LevelName + "DogPile_Pref_BonePickups1", 0) == 1)
								//check it off, dear God.
								PlayerPrefs.SetInt(levelInfo.m_LevelName + "DogPile_Pref_BonePickups1", 0);
							//if the bonus pickup for this level is active
							else if(PlayerPrefs.GetInt(levelInfo.m_LevelName + "DogPile_Pref_BonePickups2", 0) == 1)
								//check it off, dear God.
								PlayerPrefs.SetInt(levelInfo.m_LevelName + "DogPile_Pref_BonePickups2", 0);
						}
					}
				}
			}
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//GetRequiredLevel
	public string GetRequiredLevel(string levelName)
	{
		//if we are in the menus
		if(levelName.IndexOf("DogPile_Menu") != -1)
		{
			//there is no level required to enter one
			return string.Empty;
		}
		
		//if we are checking for the next level
		if(levelName == "NextLevel")
		{
			// "NextLevel" means the level after the scene currently loaded, not after the last
			// level saved.
			levelName = GetNextLevel(Application.loadedLevelName);
		}
		
		//if there's at least one stage set up
		if(m_StageProgressionList.Length > 0)
		{
			//for every stage
			foreach(StageProgressionInfo stageInfo in m_StageProgressionList)
			{
				//if there's a lvel progression set up
				if(stageInfo.m_LevelProgressionList.Length > 0)
				{
					//for every level in the stage
					foreach(LevelProgressionInfo levelInfo in stageInfo.m_LevelProgressionList)
					{
						//if the next level name matches the level name to compare
						if(levelInfo.m_NextLevelName == levelName)
						{
							//return the level name because this is the required level name
							return levelInfo.m_LevelName;
						}
					}
				}
			}
		}
		
		//return no level required
		return string.Empty;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//GetNextLevel
	public string GetNextLevel(string levelName)
	{
		//if there's at least one stage set up
		if(m_StageProgressionList.Length > 0)
		{
			//for every stage
			foreach(StageProgressionInfo stageInfo in m_StageProgressionList)
			{
				//if there's a lvel progression set up
				if(stageInfo.m_LevelProgressionList.Length > 0)
				{
					//for every level in the stage
					foreach(LevelProgressionInfo levelInfo in stageInfo.m_LevelProgressionList)
					{
						//if the level name matches the level name to compare
						if(levelInfo.m_LevelName == levelName)
						{
							//return the name of the next level
							return levelInfo.m_NextLevelName;
						}
					}
				}
			}
		}
		
		//return no next level
		return string.Empty;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//GetCombinedStageScore
	public int GetCombinedStageScore(string levelName, out string stageName)
	{
		//clear the stage name
		stageName = string.Empty;
		
		//keep a total score tally
		int totalScore = 0;
		//as a check to see if we found an appropriate level
		bool foundLevel = false;
		
		//if there's at least one stage set up
		if(m_StageProgressionList.Length > 0)
		{
			//for every stage
			foreach(StageProgressionInfo stageInfo in m_StageProgressionList)
			{
				//if there's a lvel progression set up
				if(stageInfo.m_LevelProgressionList.Length > 0)
				{
					//for every level in the stage
					foreach(LevelProgressionInfo levelInfo in stageInfo.m_LevelProgressionList)
					{
						//if the level name matches the level name to compare
						if(levelInfo.m_LevelName == levelName)
						{
							//we found our stage name
							foundLevel = true;
							// Ends only the inner loop; the foundLevel check below stops the stage
							// loop.
							break;
						}
					}
					
					//if we found our stage
					if(foundLevel)
					{
						//store the name of the stage
						stageName = stageInfo.m_StageName;
						
						//total up the score by going through every level and adding it to the tally
						foreach(LevelProgressionInfo levelInfo in stageInfo.m_LevelProgressionList)
						{
							// High scores are read from keys named after each level with
							// "_HighScore" appended; a level never played adds 0.
							totalScore += PlayerPrefs.GetInt(levelInfo.m_LevelName + "_HighScore", 0);
						}
						
						//we found our stage, so bail out
						break;
					}
				}
			}
		}
		
		//return the score total
		return totalScore;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLevelWasLoaded
	void OnLevelWasLoaded(int levelIndex)
	{
		//if we've jumped to a new level select
		if(Application.loadedLevelName == "DogPile_Menu_MainMenu" || 
			Application.loadedLevelName == "DogPile_Menu_StageSelect" || 
			Application.loadedLevelName == "DogPile_Menu_C_LevelSelect" || 
			Application.loadedLevelName == "DogPile_Menu_S_LevelSelect")
		{
			// Remembered as the store's exit target.
			m_LeaveStoreMenuLevel = Application.loadedLevelName;
		}
		
		//if the current level is the last level to be loaded
		if(Application.loadedLevelName == m_LastLoadLevelName)
		{
			//make sure that this isn't infinitely loaded
			m_LastLoadLevelName = string.Empty;
		}
		
		//mark that this load level screen needs to be invisible
		m_DesiredFadeAlpha = 0.0f;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//UpdateAlpha
	void UpdateAlpha(Transform guiTrans, float alpha)
	{
		//get the gui texture's color
		Color guiColor = guiTrans.guiTexture.color;
		//update the alpha
		guiColor.a = alpha;
		//update the color
		guiTrans.guiTexture.color = guiColor;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Update
	void Update()
	{
		//count down the load level timer
		m_LoadLevelTimer -= Time.deltaTime;
		
		//if the load level timer is out and we've been asked to load a level
		if(m_LoadLevelTimer < 0.0f && m_LoadLevelName != string.Empty)
		{
			//unload all the textures
			Resources.UnloadUnusedAssets();
			//load this level asynchronously
			Application.LoadLevelAsync(m_LoadLevelName);
			//store the name for the last load level
			m_LastLoadLevelName = m_LoadLevelName;
			//clear the name so it doesn't keep loading over and over
			m_LoadLevelName = string.Empty;
			//force the game to stop
			Time.timeScale = 0.0f;
		}
		
		//update the transparency of the textures
		m_CurrentFadeAlpha = Mathf.MoveTowards(m_CurrentFadeAlpha, m_DesiredFadeAlpha, m_FadeRate);
		//for every child transform
		foreach(Transform guiTransform in transform)
		{
			//if this guiTransform is visible
			if(guiTransform.guiTexture.enabled)
			{
				//update the guiColors
				UpdateAlpha(guiTransform, m_CurrentFadeAlpha);
				//if the current fade alpha is transparent
				if(m_CurrentFadeAlpha <= 0.0f)
				{
					//mark this load level screen as disabled
					guiTransform.guiTexture.enabled = false;
				}
			}
		}
	}
}
