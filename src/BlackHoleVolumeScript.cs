/*
 * Pulls non-trigger rigidbodies toward this trigger volume's centre. On entry their velocity is
 * zeroed or scaled and gravity is optionally switched off. While inside, they get a
 * constant-strength pull and match balls may swipe; on exit, match balls stop swiping and get
 * gravity back.
 */
using UnityEngine;

public class BlackHoleVolumeScript : MonoBehaviour {
	public float m_Force = 25;
	public bool m_DestroyClose = false;
	public bool m_ZeroVelocity = true;
	public float m_DampVelocity;
	public bool m_ChangeGravity;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.rigidbody && !other.isTrigger)
		{
			if(m_ZeroVelocity)
			{
				other.rigidbody.velocity = Vector3.zero;
			}
			else if(m_DampVelocity > 0)
			{
				// This multiplies rather than subtracts: 0.5 halves the entry speed, and values
				// above 1 speed it up.
				other.rigidbody.velocity *= m_DampVelocity;
			}
			
			if(m_ChangeGravity)
			{
				other.rigidbody.useGravity = false;
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		Vector3 towards = transform.position - other.transform.position;
		if(m_DestroyClose && towards.magnitude < 0.25f)
		{
			Destroy(other.gameObject);
		}
		else if(!other.isTrigger)
		{
			// Normalizing makes the pull the same strength at any distance, equal to m_Force.
			towards.Normalize();
			other.rigidbody.AddForce(towards * m_Force);
			
			//Let matchballs swipe
			MatchBallScript ballInfo = other.transform.GetComponent<MatchBallScript>();
			if(ballInfo)
			{
				ballInfo.SetCanSwipe(true);
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		MatchBallScript ballInfo = other.transform.GetComponent<MatchBallScript>();
		if(ballInfo)
		{
			ballInfo.SetCanSwipe(false);
			ballInfo.transform.rigidbody.useGravity = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
