using UnityEngine;

/// <summary>
/// Touch button of the HUD (pedals, back view, pause). Its centre x, y and its size are fractions
/// of the screen, the size taken from the width so the button stays square.
/// </summary>
public class Button : MonoBehaviour {

	public Texture2D texture;
	public Texture2D texturePressed;
	public float x, y, size = 0.1f;

	Rect Place () {
		return new Rect(Screen.width*x - (Screen.width * size)/2, Screen.height*y - (Screen.width * size)/2, Screen.width*size, Screen.width * size);
	}

	// GUI y runs from the top and touch y from the bottom.
	bool Inside (Vector2 point) {
		return Place().Contains(new Vector2(point.x, Screen.height - point.y));
	}

	/// <summary>
	/// True while a touch or the mouse is held inside the button.
	/// </summary>
	public bool IsPressed () {
		foreach(Touch touch in Input.touches){
			if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && Inside(touch.position)){
				return true;
			}
		}
		return Input.GetMouseButton(0) && Inside(Input.mousePosition);
	}

	/// <summary>
	/// True only in the frame the press began.
	/// </summary>
	public bool IsDownPressed () {
		foreach(Touch touch in Input.touches){
			if(touch.phase == TouchPhase.Began && Inside(touch.position)){
				return true;
			}
		}
		return Input.GetMouseButtonDown(0) && Inside(Input.mousePosition);
	}

	void OnGUI () {
		if(IsPressed() && texturePressed){
			GUI.DrawTexture(Place(), texturePressed);
		}
		else{
			GUI.DrawTexture(Place(), texture);
		}
	}
}
