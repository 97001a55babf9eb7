using UnityEngine;

/// <summary>
/// HUD score: adds up every "score" of the round, and on a won round keeps the total as the level's
/// high score ("level name" + "_HighScore") when it beats the saved one.
/// </summary>
public class ScoreScript : MonoBehaviour 
{
	private int m_TotalScore;									//score this round
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Start
	void Start () 
	{
		UpdateText();
		
		//add listeners to the messenger system
		Messenger<int>.AddListener("score", OnScore);
		Messenger<bool>.AddListener("roundend", OnRoundEnd);
	}
	
	//OnDisable
	void OnDisable()
	{
		//remove the listeners from the messenger system
		Messenger<int>.RemoveListener("score", OnScore);
		Messenger<bool>.RemoveListener("roundend", OnRoundEnd);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnScore(int score)
	{
		m_TotalScore += score;
		UpdateText();
	}
	
	public int GetTotalScore()
	{
		return m_TotalScore;
	}
	
	//OnRoundEnd
	void OnRoundEnd(bool success)
	{
		string highScoreKey = Application.loadedLevelName + "_HighScore";
		
		//if the level is beaten with a new high score
		if(success && m_TotalScore > PlayerPrefs.GetInt(highScoreKey, 0))
		{
			PlayerPrefs.SetInt(highScoreKey, m_TotalScore);
			
			//let the online tables know
			OnlineTablesManagerScript onlineTables = (OnlineTablesManagerScript)FindObjectOfType(typeof(OnlineTablesManagerScript));
			if(onlineTables)
			{
				onlineTables.OnHighScoreUpdate();
			}
		}
	}
	
	void UpdateText()
	{
		if(guiText)
			guiText.text = "" + m_TotalScore;
	}
}
