using UnityEngine;

/// <summary>
/// Sways the object around its start position along m_MaxWaveOffset.
/// </summary>
public class ObjectWaveScript : MonoBehaviour {
	public Vector3 m_StartPosition;
	public Vector3 m_MaxWaveOffset;
	public float m_WaveRate = 1.0f;
	
	// Use this for initialization
	void Start () {
		m_StartPosition = transform.position;
	}

	void UpdateWave()
	{
		Vector3 newPosition = m_StartPosition + m_MaxWaveOffset * Mathf.Sin((Time.time * m_WaveRate));
		transform.position = newPosition;		
	}
	
	/// <summary>
	/// Objects with a rigidbody move in the physics step, others per frame, so each moves exactly
	/// once.
	/// </summary>
	void FixedUpdate () {
		if(rigidbody)
		{
			UpdateWave();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!rigidbody)
		{
			//not updated by physics
			Vector3 newPosition = m_StartPosition + m_MaxWaveOffset * Mathf.Sin((Time.time * m_WaveRate));
			transform.position = newPosition;		
		}
	}
}
