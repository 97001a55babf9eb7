using UnityEngine;

/// <summary>
/// Spins the object about its Z axis at m_Rate degrees per second.
/// </summary>
public class ObjectRotateScript : MonoBehaviour {
	public float m_Rate;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {
		transform.Rotate(Vector3.forward * m_Rate * Time.deltaTime);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
