/*
 * Tracks one round: counts down before broadcasting "roundstart", fixes the result as won when a
 * "matched" event finds no blocking ball among the four tagged types, or lost on "timerup". Update
 * then broadcasts "roundover" and "roundend" with that result and goes idle.
 */
using UnityEngine;

public class RoundTrackingPrefab : MonoBehaviour {
	private bool m_RoundSuccess;
	private bool m_RoundStarted;
	private bool m_RoundOver;
	/// <summary>
	/// Cleared once the end events are sent, so they fire only once.
	/// </summary>
	private bool m_RoundActive = true;
	
	public float m_RoundStartTime = 3.0f;
	
	// Use this for initialization
	void Start () {
		Messenger<GameObject>.AddListener("matched", OnMatched);
		Messenger.AddListener("timerup", OnRoundEndEvent);
	}
	
	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("matched", OnMatched);
		Messenger.RemoveListener("timerup", OnRoundEndEvent);
	}
	
	void OnMatched(GameObject matchedGob)
	{
		// Whichever of win or timeout comes first decides the result; later events change nothing.
		if(!m_RoundOver)
		{
			bool ballsLeft = true;
			
			string[] ballTags = {"BallType1", "BallType2", "BallType3", "BallType4"};
			
			foreach(string tag in ballTags)
			{
				GameObject[] ballGobs = GameObject.FindGameObjectsWithTag(tag);
				
				foreach(GameObject ballGob in ballGobs)
				{
					// A ball blocks success only if it is solid, non-kinematic and its
					// MatchBallScript reports it cannot collision-match.
					if(!ballGob.collider.isTrigger && !ballGob.rigidbody.isKinematic && !ballGob.GetComponent<MatchBallScript>().CanCollisionMatch())
					{
						ballsLeft = false;
						break;
					}
				}
				
				if(!ballsLeft)
				{
					break;
				}
			}
			
			if(ballsLeft)
			{
				m_RoundOver = true;
				m_RoundSuccess = true;
			}
		}
	}
	
	void OnRoundEndEvent()
	{
		if(!m_RoundOver)
		{
			m_RoundOver = true;
			m_RoundSuccess = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_RoundActive)
		{
			return;
		}
		// Countdown pauses while a level loads.
		if(!m_RoundStarted && !Application.isLoadingLevel)
		{
			m_RoundStartTime -= Time.deltaTime;
			
			if(m_RoundStartTime < 0.0f)
			{
				Messenger.Broadcast("roundstart");
				
				m_RoundStarted = true;
			}
		}
		
		if(m_RoundOver)
		{
			Messenger.Broadcast("roundover");
			
			Messenger<bool>.Broadcast("roundend", m_RoundSuccess);
			
			m_RoundActive = false;
		}
	}
}
