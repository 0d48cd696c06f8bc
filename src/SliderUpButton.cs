using UnityEngine;

/// <summary>
/// A button that slides its panel open and closed; each click toggles it.
/// </summary>
public class SliderUpButton : MonoBehaviour {

	private bool isOpen;

	public bool IsOpen {
		get { return isOpen; }
	}

	/// <summary>
	/// Registered in Awake, so the toggle comes before the clicks that the screen manager adds.
	/// </summary>
	void Awake () {
		GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "Toggle"));
	}

	public void Toggle() {
		isOpen = !isOpen;
		Debug.Log("SliderUp open: " + isOpen);
	}
}
