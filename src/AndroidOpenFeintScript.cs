using UnityEngine;

/// <summary>
/// Empty placeholder component with no startup or per-frame work.
/// </summary>
public class AndroidOpenFeintScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
