using UnityEngine;

/// <summary>
/// A two-state button: its ban sprite shows while it is off.
/// </summary>
public class ButtonOnOff : MonoBehaviour {

	[SerializeField]
	private GameObject banSprite;

	public void OnOff(bool on) {
		banSprite.SetActive(!on);
	}
}
