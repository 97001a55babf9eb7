using UnityEngine;

/// <summary>
/// HUD round timer: counts m_RoundTime down from "roundstart" until the round ends, and broadcasts
/// "timerup" once when it runs out.
/// </summary>
public class TimerScript : MonoBehaviour 
{
	public float m_RoundTime = 60.0f;							//seconds in a round
	private float m_TimeRemaining;								//seconds left in this round
	private bool m_Counting;									//whether the round is running
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Start
	void Start () 
	{
		m_TimeRemaining = m_RoundTime;
		UpdateText();
		
		//add listeners to the messenger system
		Messenger.AddListener("roundstart", OnRoundStart);
		Messenger<bool>.AddListener("roundend", OnRoundEnd);
	}
	
	//OnDisable
	void OnDisable()
	{
		//remove the listeners from the messenger system
		Messenger.RemoveListener("roundstart", OnRoundStart);
		Messenger<bool>.RemoveListener("roundend", OnRoundEnd);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnRoundStart()
	{
		m_TimeRemaining = m_RoundTime;
		m_Counting = true;
	}
	
	void OnRoundEnd(bool success)
	{
		//stop the clock where it is
		m_Counting = false;
	}
	
	//GetTimeRemaining: never below 0
	public float GetTimeRemaining()
	{
		return m_TimeRemaining;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Update
	void Update()
	{
		if(m_Counting)
		{
			m_TimeRemaining -= Time.deltaTime;
			//if the time is up
			if(m_TimeRemaining <= 0.0f)
			{
				m_TimeRemaining = 0.0f;
				m_Counting = false;
				Messenger.Broadcast("timerup");
			}
			UpdateText();
		}
	}
	
	//show the whole seconds left
	void UpdateText()
	{
		if(guiText)
			guiText.text = "" + (int)m_TimeRemaining;
	}
}
