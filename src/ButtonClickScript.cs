using UnityEngine;

/// <summary>
/// Turns a click or touch released over this object into an OnButtonClick message to the object.
/// </summary>
public class ButtonClickScript : MonoBehaviour 
{
	//OnMouseUpAsButton
	void OnMouseUpAsButton()
	{
		SendMessage("OnButtonClick");
	}
}
