/*
 * Spins the peg about its local z-axis for m_RotateTime seconds after a collision. Each hit
 * restarts the countdown and spawns the effect as a child of the peg.
 */
using UnityEngine;

public class PegLargeScript : MonoBehaviour {
	
	private float m_RotateTimer;
	public float m_RotateRate = 150;
	public float m_RotateTime = 3;
	public Transform m_RotateEffect;
	public Vector3 m_RotateEffectOffset;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		m_RotateTimer = m_RotateTime;
		
		if(m_RotateEffect)
		{
			Transform newObject = (Transform)Instantiate(m_RotateEffect, transform.position+m_RotateEffectOffset, Quaternion.identity);
			newObject.parent = transform;
		}
	}
	
	void FixedUpdate()
	{
		if(m_RotateTimer > 0)
		{
			transform.Rotate(Vector3.forward * m_RotateRate * Time.deltaTime);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(m_RotateTimer > 0)
		{
			// The timer counts down here while FixedUpdate spins the peg: rate 150 for 3 seconds
			// turns about 450 degrees.
			m_RotateTimer -= Time.deltaTime;
		}
	}
}
