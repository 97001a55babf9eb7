using UnityEngine;

/// <summary>
/// Shows a bought cosmetic on the parent ball, or destroys itself if nothing applies.
/// </summary>
public class StoreItemAttachScript : MonoBehaviour {
	
	private StoreManagerScript m_StoreManager;
	public string m_StoreItemTypeName = "ItemName";
	public int m_StoreItemMatIndex = 0;
	public bool m_OnlyMatching = true;

	// Use this for initialization
	protected virtual void Start () {
	
		bool found = false;
		
		//Ignore a sphere designed for match invoking if were not matching
		MeshRenderer meshRen = GetComponent<MeshRenderer>();
		if(meshRen)
		{
			GameObject findManager = GameObject.FindWithTag("StoreManager");
			if(findManager)
			{
				m_StoreManager = findManager.GetComponent<StoreManagerScript>();
				
				// Needs a parent holding a MatchBallScript.
				MatchBallScript ballInfo = transform.parent.GetComponent<MatchBallScript>();
				
				// Applies while a store choice is being confirmed, when not limited to matching,
				// or when the ball can collision-match.
				if(m_StoreManager.m_ConfirmingChoice || !m_OnlyMatching || ballInfo.CanCollisionMatch())
				{
					//Find our store item
					bool customScale = false;
					Material getMat;
					Vector3 getPos;
					Vector3 getScale;
					if(m_StoreManager.GetStoreItemInGame(m_StoreItemTypeName, 
						m_StoreItemMatIndex, out getMat, out customScale, 
						out getPos, out getScale))
					{
						found = true;
				
						meshRen.material = getMat;
						meshRen.enabled = true;
				
						// Position and scale change only when the item asks for a custom scale.
						if(customScale)
						{
							transform.localPosition = getPos;
							transform.localScale = getScale;
						}
					}
				}
			}
		}
		
		// Covers no renderer, no manager, a non-matching ball, or an item not found.
		if(!found)
		{
			//Destroy the script/object
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
