using UnityEngine;

/// <summary>
/// Swaps small fonts for the large font on wide screens; lives across scenes and reapplies after a
/// round starts, a scene loads or text is created.
/// </summary>
public class GuiTextManagerScript : MonoBehaviour 
{	
	/// <summary>
	/// Tags, not font names: every GUIText under objects with these tags gets the large font.
	/// </summary>
	public string[] m_ReplaceFontTagList;						//small fonts for sd resolutions that need to become large fonts for HD resolutions
	public Font m_LargeFont;									//large HD resolution font
		
	//-----------------------------------------------------------------------------------------------------------------------
	
	// Use this for initialization
	void Start () 
	{		
		//make sure this guiTextManager is saved through the level
		DontDestroyOnLoad(gameObject);
		
		//add our listeners to the message system
		Messenger.AddListener("roundstart", OnRoundStart);
		// Listeners are removed in OnDestroy rather than OnDisable, matching the object's
		// DontDestroyOnLoad lifetime.
		Messenger.AddListener("textcreate", OnTextCreate);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnDestroy
	void OnDestroy()
	{
		//remove our listeners from the message system
		Messenger.RemoveListener("roundstart", OnRoundStart);
		// Must mirror the AddListener calls in Start.
		Messenger.RemoveListener("textcreate", OnTextCreate);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnRoundStart
	void OnRoundStart()
	{
		//update all the font styles
		ReplaceFont();
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnTextCreate
	void OnTextCreate()
	{
		//if this is not already invoking the ReplaceFont function 
		if(!IsInvoking("ReplaceFont"))
			//have it replace the gui text font style in a set amount of time
			Invoke("ReplaceFont", 0.1f);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLevelWasLoaded
	void OnLevelWasLoaded(int levelIndex)
	{
		//update all the font syles
		ReplaceFont();
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//ReplaceFont
	void ReplaceFont()
	{
		//if the width of the screen is actually high resolution
		if(Screen.width > 800.0f)
		{
			//go through out tag list for small fonts
			foreach(string guiTextTag in m_ReplaceFontTagList)
			{
				//find all the game objects with said tag
				GameObject[] guiTextObjects = GameObject.FindGameObjectsWithTag(guiTextTag);
				//go through every object with the matching tag
				foreach(GameObject guiTextObject in guiTextObjects)
				{
					//get all of the gui text components on the object
					GUIText[] guiTextList = guiTextObject.GetComponentsInChildren<GUIText>();
					//for every gui text component
					foreach(GUIText guiText in guiTextList)
					{
						//if it's not already using our large font
						if(guiText.font != m_LargeFont)
						{
							//make it use the large HD font
							guiText.font = m_LargeFont;
							// The material is swapped along with the font so the text renders from
							// the new font's texture.
							guiText.material = m_LargeFont.material;
						}
					}
				}
			}
		}
	}
}
