using UnityEngine;

public class RotateObjectScript : MonoBehaviour {
	
	public float m_Rate;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate()
	{
		// Spins constantly around the local Z axis at m_Rate degrees per second.
		transform.Rotate(Vector3.forward * m_Rate * Time.deltaTime);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
