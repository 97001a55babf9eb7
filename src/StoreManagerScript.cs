using UnityEngine;

/// <summary>
/// Persistent store manager: holds the store items and gives the one the player chose for a type.
/// </summary>
public class StoreManagerScript : MonoBehaviour 
{
	[System.Serializable]
	public class StoreItemInfo
	{
		public string m_TypeName;								//type of item, as StoreItemAttachScript asks for it
		public string m_ItemName;								//name saved as the player's choice
		public Material[] m_MaterialList;						//materials to show on the ball, by index
		public bool m_CustomScale;								//whether the item sets its own position and scale
		public Vector3 m_Position;								//local position on the ball, for a custom scale
		public Vector3 m_Scale;									//local scale on the ball, for a custom scale
	}
	
	public StoreItemInfo[] m_StoreItemList;						//every item in the store
	public bool m_ConfirmingChoice;								//set by a store screen while a choice is previewed
	
	//Start
	void Start () 
	{
		//make sure this store manager doesn't get destroyed
		DontDestroyOnLoad(transform.gameObject);
	}
	
	//GetStoreItemInGame: false when nothing of that type is chosen or matIndex is past its materials
	public bool GetStoreItemInGame(string typeName, int matIndex, out Material material, out bool customScale, out Vector3 position, out Vector3 scale)
	{
		//the item the player chose for this type
		string chosenItem = PlayerPrefs.GetString("DogPile_Pref_StoreItem_" + typeName, string.Empty);
		
		foreach(StoreItemInfo itemInfo in m_StoreItemList)
		{
			if(itemInfo.m_TypeName == typeName && itemInfo.m_ItemName == chosenItem && matIndex < itemInfo.m_MaterialList.Length)
			{
				material = itemInfo.m_MaterialList[matIndex];
				customScale = itemInfo.m_CustomScale;
				position = itemInfo.m_Position;
				scale = itemInfo.m_Scale;
				return true;
			}
		}
		
		material = null;
		customScale = false;
		position = Vector3.zero;
		scale = Vector3.one;
		return false;
	}
}
