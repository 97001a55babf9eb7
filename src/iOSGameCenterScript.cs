using UnityEngine;

/// <summary>
/// Empty placeholder; its leaderboard and table handlers do nothing.
/// </summary>
public class iOSGameCenterScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	void OnLeaderBoardUpdate(string id)
	{
	}
	
	void OnTablesShow()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
