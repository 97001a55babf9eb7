using UnityEngine;

/// <summary>
/// Persistent background music player: picks a clip by scene-name substring, respects the music
/// option and holds gameplay music until a scene finishes loading.
/// </summary>
public class MusicManagerScript : MonoBehaviour 
{
	/// <summary>
	/// The first entry whose prefix appears in the scene name is used, so more specific prefixes
	/// must come first.
	/// </summary>
	[System.Serializable]
	public class LevelMusicInfo
	{
		/// <summary>
		/// Matched as a substring anywhere in the name, not only at the start.
		/// </summary>
		public string m_LoadedLevelPrefix;						//loaded level prefix to associate a song with
		public AudioClip m_MusicClip;							//audio clip to associate with a level prefix
	}
	//-----------------------------------------------------------------------------------------------------------------------
	
	public LevelMusicInfo[] m_LevelMusicList;					//list of different background music for the different level prefixes
	
	/// <summary>
	/// Set while a non-menu scene is still loading; Update starts play once loading finishes.
	/// </summary>
	private bool m_WaitingForLoad;								//whether the background music is waiting for a level to load
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Start
	void Start () 
	{
		//make sure this musicManager doesn't get destroyed
		DontDestroyOnLoad(transform.gameObject);
		
		//add listeners to the messenger system
		Messenger.AddListener("optioncycleDogPile_Pref_Music", OnOptionChanged);
		// At round end menu music is chosen at once, by passing a name that holds "DogPile_Menu".
		Messenger<bool>.AddListener("roundend", OnRoundEnd);
		
		//try to play the background music
		CheckToPlay(Application.loadedLevelName);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnOptionChanged
	void OnOptionChanged()
	{
		//refresh by checking if we need to be playing background music
		CheckToPlay(Application.loadedLevelName);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnRoundEnd
	void OnRoundEnd(bool success)
	{
		//refresh by checking if we need to be playing menu music
		CheckToPlay("DogPile_Menu");
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//CheckToPlay
	void CheckToPlay(string levelName)
	{
		//check if a proper background has been set
		bool backgroundSet = false;
		
		//check if the music is on
		if(PlayerPrefs.GetString("DogPile_Pref_Music") == "On")
		{
			//for every level music prefix
			foreach(LevelMusicInfo musicInfo in m_LevelMusicList)
			{
				//check if this music matches the level being loaded
				if(levelName.IndexOf(musicInfo.m_LoadedLevelPrefix) != -1)
				{
					//if this music is already playig
					if(musicInfo.m_MusicClip == audio.clip && audio.isPlaying)
					{
						//mark this background as already set
						backgroundSet = true;
						// The clip is already playing, so it is left alone and does not restart.
						break;
					}
					else if(musicInfo.m_MusicClip != audio.clip || !audio.isPlaying)
					{
						//store the new music clip
						audio.clip = musicInfo.m_MusicClip;
						
						//if we are currently loading a level
						if(Application.isLoadingLevel && levelName.IndexOf("DogPile_Menu") == -1)
						{
							//keep checking until the level has loaded
							m_WaitingForLoad = true;
						}
						else
						{
							//play the audio
							audio.Play();
						}
						
						//mark this background as already set
						backgroundSet = true;
						// Any other value, including no "DogPile_Pref_Music" key at all, is
						// treated as music off and the audio is stopped below.
						break;
					}
				}
			}
		}
		
		//if we are waiting for a level to load, or this isn't a valid music level to play
		if(m_WaitingForLoad || !backgroundSet)
		{
			//stop the audio from playing
			audio.Stop();
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLevelWasLoaded
	void OnLevelWasLoaded(int levelIndex)
	{
		//try to play the background music
		CheckToPlay(Application.loadedLevelName);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Update
	void Update ()
	{
		//if we are waiting to play the background audio
		if(m_WaitingForLoad && !Application.isLoadingLevel)
		{
			//play the audio
			audio.Play();
			//mark that we don't need to keep looking
			m_WaitingForLoad = false;
		}
	}
}
