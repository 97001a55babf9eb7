using UnityEngine;


/// <summary>
/// Destroys the effect after m_DestroyTime, stopping emission earlier so particles fade out.
/// </summary>
public class ParticleLifeSpanScript : MonoBehaviour
{
	public float m_DestroyTime = 2.5f;
	public float m_StopSpawnTime = 1.0f;
	// Use this for initialization
	void Start ()
	{
		Destroy(gameObject, m_DestroyTime);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Values at or below zero never stop emission.
		if(m_StopSpawnTime > 0)
		{
			m_StopSpawnTime -= Time.deltaTime;
			if(m_StopSpawnTime <= 0)
			{
				particleEmitter.minEmission = 0;
				particleEmitter.maxEmission = 0;
			}
		}
	}
}
