/*
 * Scores a peg hit. The first hit swaps in the lit material, increments a saved peg-light count,
 * broadcasts "peglight" and gives 250 points; later hits give 100.
 */
using UnityEngine;

public class PegLightScript : MonoBehaviour {
	
	private bool m_LitUp = false;
	public Material m_LightMaterial;

	// Use this for initialization
	void Start () {
	
	}
	
	
	public int GetCollisionScore()
	{
		if(!m_LitUp)
		{
			renderer.material = m_LightMaterial;
			
			m_LitUp = true;
			int newPegLights = PlayerPrefs.GetInt("DogPile_Pref_PegLights") + 1;
			PlayerPrefs.SetInt("DogPile_Pref_PegLights", newPegLights);
			Messenger.Broadcast("peglight");
			return 250;
		}
		
		return 100;
	}
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
