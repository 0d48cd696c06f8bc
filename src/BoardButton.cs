/*
 * Relays an NGUI button click as an OnButtonPressed event carrying the pressed BoardButton, and
 * turns a blinking background tween on or off.
 */
using UnityEngine;

public class BoardButton : MonoBehaviour {

	public event System.Action<BoardButton> OnButtonPressed;

	[SerializeField]
	private TweenColor blinkBg;

	private UIButton uiButton;

	// Use this for initialization
	void Start () {
		uiButton = GetComponent<UIButton>();

		// The delegate names ButtonPressed by string, so renaming that method stops clicks
		// arriving.
		EventDelegate ed = new EventDelegate(this, "ButtonPressed");
		uiButton.onClick.Add(ed);
	}

	public void ButtonPressed() {
		if(OnButtonPressed != null) {
			OnButtonPressed(this);
		}
	}

	public void ActivateBlink() {
		blinkBg.gameObject.SetActive(true);
		blinkBg.enabled = true;
	}

	public void DeasctivateBlink() {
		blinkBg.gameObject.SetActive(false);
		blinkBg.enabled = false;
	}

	// Update is called once per frame
	void Update () {
	}
}
