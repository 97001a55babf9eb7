using UnityEngine;

/// <summary>
/// Int prefs kept with a checksum beside them, made from the key, the value and the keys that
/// GameManagerScript sets in Awake, so an edited count or purchase flag reads as unset.
/// </summary>
public class EncryptedPlayerPrefs
{
	public static string[] keys;								//keys mixed into every checksum
	
	//SetInt
	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(key + "_Checksum", GetChecksum(key, value));
	}
	
	//GetInt: the default when the key is missing or its checksum doesn't match
	public static int GetInt(string key, int defaultValue = 0)
	{
		if(!PlayerPrefs.HasKey(key))
			return defaultValue;
		
		int value = PlayerPrefs.GetInt(key);
		if(PlayerPrefs.GetString(key + "_Checksum") != GetChecksum(key, value))
			return defaultValue;
		
		return value;
	}
	
	//GetChecksum
	private static string GetChecksum(string key, int value)
	{
		return dravaVex.Md5Sum(key + "_" + value + "_" + string.Join("_", keys));
	}
}
