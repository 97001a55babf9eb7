using UnityEngine;
using System.Collections.Generic;

public class OnlineTablesManagerScript : MonoBehaviour {
	
	public Texture m_LoggedInTexture;
	public Texture m_LoggedOutTexture;
	
	private bool m_LoggedIn;
	
	public string[] m_ShowInLevelNameList;
	
	private LoadManagerScript m_LoadManager;
	private int m_DelayedHighScore;
	private string m_DelayedHighScoreStageName;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.transform.gameObject);
		
		Messenger<string>.AddListener("loadlevel", OnLoadLevel);
		
		gameObject.AddComponent("ButtonClickScript");
		
		GameObject loadManagerGob = GameObject.FindWithTag("LoadManager");
		if(loadManagerGob)
		{
			m_LoadManager = loadManagerGob.GetComponent<LoadManagerScript>();
		}
		
		#if UNITY_ANDROID
		
		if(Application.platform == RuntimePlatform.Android)
		{
			HeyzapLib.load(0);
		}

		#else
		#endif
	
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
		#if UNITY_ANDROID
		FlurryAndroid.enableAppCircle("com.fenrivex.dogpile");
		
		#endif
		
		guiTexture.texture = m_LoggedOutTexture;
		UpdateTextureState();
	}
	
	void OnDisable()
	{
		
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause == false)
		{
		}
	}
	
	void UpdateTextureState()
	{
		guiTexture.enabled = false;
		
		foreach(string levelName in m_ShowInLevelNameList)
		{
			if(Application.loadedLevelName == levelName)
			{
				guiTexture.enabled = true;
				break;
			}
		}
	}
	
	void OnPlayerAuthenticated()
	{
	}
	
	void OnScoresLoaded(List<GameCenterScore> scores)
	{
	}
	
	void DelayedHighScoreUpdate()
	{
		Debug.Log("DELAYED");
		
		if(m_DelayedHighScore > 0)
		{
			#if UNITY_ANDROID
	
			if(Application.platform == RuntimePlatform.Android)
			{
				if(HeyzapLib.isSupported())
				{
					string tableId = string.Empty;
					
					if(m_DelayedHighScoreStageName == "Carnival")
					{
						tableId = "3Te";
					}
					else if(m_DelayedHighScoreStageName == "Space")
					{
						tableId = "3Mi";
					}
					else if(m_DelayedHighScoreStageName == "Pirate")
					{
						tableId = "3Mk";
					}
					else if(m_DelayedHighScoreStageName == "Haunted")
					{
						tableId = "3Io";
					}
					if(tableId != string.Empty)
					{
						HeyzapLib.submitScore(""+m_DelayedHighScore, m_DelayedHighScore + " points", tableId);
					}
				}
			}
			
			#else
			#endif
		}
	}
	
	public void OnHighScoreUpdate()
	{	
		if(m_LoadManager)
		{
			string stageName = string.Empty;
			int score = m_LoadManager.GetCombinedStageScore(Application.loadedLevelName, out stageName);

			Debug.Log("SET");
			m_DelayedHighScore = score;
			m_DelayedHighScoreStageName = stageName;

			if(IsInvoking("DelayedHighScoreUpdate"))
			{
				CancelInvoke("DelayedHighScoreUpdate");
				Invoke("DelayedHighScoreUpdate", 1.0f * Time.timeScale);
			}
			else
			{
				Invoke("DelayedHighScoreUpdate", 5.0f * Time.timeScale);
			}
		}
	}
	
	void OnLoadLevel(string levelName)
	{
		if(IsInvoking("DelayedHighScoreUpdate"))
		{
			CancelInvoke("DelayedHighScoreUpdate");
			DelayedHighScoreUpdate();
		}
	}
	
	void OnLevelWasLoaded(int levelIndex)
	{
		UpdateTextureState();
	}
	
	void OnLoggedIn()
	{
		guiTexture.texture = m_LoggedInTexture;
	}
	
	void OnLoggedOut()
	{
		guiTexture.texture = m_LoggedOutTexture;
	}
	
	void OnButtonClick()
	{
		Messenger.Broadcast("buttonclicksound");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
