using UnityEngine;

/// <summary>
/// Launcher: holds one player ball ready at its position, and a new one each time the held ball is
/// let go (MatchBallScript calls BallSpawned).
/// </summary>
public class BallSpawnerScript : MonoBehaviour 
{
	public Transform[] m_BallPrefabList;						//balls to pick the held ball from
	
	//Start
	void Start () 
	{
		//hold the first ball
		BallSpawned();
	}
	
	//BallSpawned: hold the next ball
	public void BallSpawned()
	{
		Transform ball = (Transform)Instantiate(m_BallPrefabList[Random.Range(0, m_BallPrefabList.Length)], transform.position, Quaternion.identity);
		
		//held in place until it's launched
		ball.rigidbody.isKinematic = true;
		
		MatchBallScript ballInfo = ball.GetComponent<MatchBallScript>();
		ballInfo.SetSpawner(gameObject);
		//the player's balls are the ones that match, and only a matching ball can be swiped
		ballInfo.SetCanCollisionMatch(true);
		ballInfo.SetCanSwipe(true);
	}
}
