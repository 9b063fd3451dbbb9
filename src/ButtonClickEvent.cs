using UnityEngine;

/// <summary>
/// A HUD button drawn by the GUITexture beside it.
/// </summary>
public class ButtonClickEvent : MonoBehaviour {

	/// <summary>
	/// True on the frame that a press (mouse down, or a touch that began) hits the GUITexture.
	/// </summary>
	public bool getIsClicked() {
		if (Input.GetMouseButtonDown(0) && guiTexture.HitTest(Input.mousePosition)) {
			return true;
		}
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began && guiTexture.HitTest(touch.position)) {
				return true;
			}
		}
		return false;
	}
}
