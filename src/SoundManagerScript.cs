using UnityEngine;

/// <summary>
/// Persistent sound effect player: plays the clip of each sound message while the sounds option
/// ("DogPile_Pref_Sounds") is "On".
/// </summary>
public class SoundManagerScript : MonoBehaviour 
{
	[System.Serializable]
	public class ImpactSoundInfo
	{
		public string m_Tag;									//tag of the object hit
		public AudioClip m_SoundClip;							//sound to play when it's hit
	}
	//-----------------------------------------------------------------------------------------------------------------------
	
	public ImpactSoundInfo[] m_ImpactSoundList;					//impact sounds by tag
	public AudioClip m_MatchSound;								//sound of a match
	public AudioClip m_PegLightSound;							//sound of a peg lighting up
	public AudioClip m_ButtonClickSound;						//sound of a button click
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Start
	void Start () 
	{
		//make sure this soundManager doesn't get destroyed
		DontDestroyOnLoad(transform.gameObject);
		
		//add listeners to the messenger system
		Messenger.AddListener("matchsound", OnMatchSound);
		Messenger.AddListener("peglight", OnPegLight);
		Messenger.AddListener("buttonclicksound", OnButtonClickSound);
		Messenger<string>.AddListener("impactsound", OnImpactSound);
	}
	
	//OnDestroy
	void OnDestroy()
	{
		//remove the listeners from the messenger system
		Messenger.RemoveListener("matchsound", OnMatchSound);
		Messenger.RemoveListener("peglight", OnPegLight);
		Messenger.RemoveListener("buttonclicksound", OnButtonClickSound);
		Messenger<string>.RemoveListener("impactsound", OnImpactSound);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnMatchSound() { PlaySound(m_MatchSound); }
	void OnPegLight() { PlaySound(m_PegLightSound); }
	void OnButtonClickSound() { PlaySound(m_ButtonClickSound); }
	
	//OnImpactSound: the clip listed for the tag hit, if any
	void OnImpactSound(string hitTag)
	{
		foreach(ImpactSoundInfo impactInfo in m_ImpactSoundList)
		{
			if(impactInfo.m_Tag == hitTag)
			{
				PlaySound(impactInfo.m_SoundClip);
				break;
			}
		}
	}
	
	//PlaySound
	void PlaySound(AudioClip clip)
	{
		//if the sounds are on
		if(clip && PlayerPrefs.GetString("DogPile_Pref_Sounds") == "On")
		{
			audio.PlayOneShot(clip);
		}
	}
}
