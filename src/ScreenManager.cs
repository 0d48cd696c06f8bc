using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The flick game's screen: score, shots or time, and its buttons, whose clicks reach the game as
/// ScreenNotifications.
/// </summary>
public class ScreenManager : PrisaFen.ModuleManager {

	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private UILabel keeperScoreLabel;
	[SerializeField]
	private GameObject shotsRoot;
	[SerializeField]
	private UILabel shotsLabel;
	[SerializeField]
	private GameObject timeRoot;
	[SerializeField]
	private UISprite timeBar;
	[SerializeField]
	private GameObject warningPanel;
	[SerializeField]
	private ButtonOnOff soundButton;
	/// <summary>
	/// Each item sits on an object with a UIButton; the game tells them apart by name.
	/// </summary>
	[SerializeField]
	private List<MonoBehaviour> buttons;

	public override void Initialize() {
		for(int i = 0; i < buttons.Count; i++) {
			MonoBehaviour item = buttons[i];
			item.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => HandleOnButtonPressed(item)));
		}
		HideWarningPanel();
		UnPause();
	}

	private void HandleOnButtonPressed(MonoBehaviour item) {
		ScreenNotifications notification = new ScreenNotifications();
		notification.item = item;
		NotifyObservers(notification);
	}

	protected override IEnumerator Start() {
		yield return 1;
	}

	/// <summary>
	/// Pausing stops game time, so the ball, the keeper and the clock wait.
	/// </summary>
	public override void Pause() {
		isPaused = true;
		Time.timeScale = 0;
	}

	public override void UnPause() {
		isPaused = false;
		Time.timeScale = 1;
	}

	protected override void Update() {
	}

	public void SetScore(int score, int keeperScore) {
		scoreLabel.text = score.ToString();
		keeperScoreLabel.text = keeperScore.ToString();
	}

	public void KickAttackMode() {
		shotsRoot.SetActive(true);
		timeRoot.SetActive(false);
	}

	public void TimeAttackMode() {
		shotsRoot.SetActive(false);
		timeRoot.SetActive(true);
	}

	public void UpdateShots(int shots) {
		shotsLabel.text = shots.ToString();
	}

	/// <summary>
	/// level is the part of the time left, from 0 to 1.
	/// </summary>
	public void UpdateTime(float level) {
		timeBar.fillAmount = level;
	}

	public void SoundOn(bool on) {
		soundButton.OnOff(on);
	}

	public void ShowWarningPanel() {
		warningPanel.SetActive(true);
	}

	public void HideWarningPanel() {
		warningPanel.SetActive(false);
	}
}
