/*
 * HUD module that forwards pie-menu button presses, board button presses and each die's result to
 * registered observers as notification objects. It also exposes calls to show scores, shots, the
 * versus banner, roll buttons, an arrow and the end-game panel. Initialize must run before these,
 * because it collects the pie buttons, subscribes to every event and resets the display to zero.
 * World positions become HUD positions by projecting through the main camera to screen space and
 * back through the HUD camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HudManager : PrisaFen.ModuleManager {

	[SerializeField]
	private Camera hudCamera;
	[SerializeField]
	private BoardButton[] boardButtons;
	[SerializeField]
	private GameObject pieMenu;	
	[SerializeField]
	private GameObject versus;
	[SerializeField]
	private List<UIButton> rollButtons;
	[SerializeField]
	private List<TweenScale> rollGfxButtons;	
	[SerializeField]
	private List<Dice> Dices;
	[SerializeField]
	private UILabel[] scores;
	[SerializeField]
	private UILabel[] shots;	
	[SerializeField]
	private UISprite[] scoreSpritesA;
	[SerializeField]
	private UISprite[] scoreSpritesB;
	[SerializeField]
	private UISprite[] shotSpritesA;
	[SerializeField]
	private UISprite[] shotSpritesB;
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private GameObject endGameParent;
	[SerializeField]
	private UITexture localTexture;
	[SerializeField]
	private UITexture visitorTexture;
	[SerializeField]
	private UILabel localScore;
	[SerializeField]
	private UILabel visitorScore;

	private float showArrowTime;
	private PieButton[] pieButtons;

	public override void Initialize() {		
		pieButtons = pieMenu.GetComponentsInChildren<PieButton>();
		for(int i = 0; i < pieButtons.Length; i++) {
			pieButtons[i].OnButtonPressed += HandleOnButtonPressed;
		}
		// The pie menu is hidden only after its buttons are collected, since
		// GetComponentsInChildren without includeInactive skips inactive children.
		HidePieMenu();
		for(int i = 0; i < boardButtons.Length; i++) {
			boardButtons[i].OnButtonPressed += HandleOnBoradButtonPressed;
		}
		// Dices needs at least two entries: die 0 reports for TEAM1 and die 1 for TEAM2.
		Dices[0].OnFinish += HandleOnFinishDice0;
		Dices[1].OnFinish += HandleOnFinishDice1;
		DesactivateAllShotButton();
		SetScores(0, 0);
		SetShots(0, 0);
	}

	private void HandleOnFinishDice0 (int obj)
	{
		HudDiceNotifications notification = new HudDiceNotifications();		
		notification.team = MenuManager.TEAM1;
		notification.value = obj;
		NotifyObservers(notification);
	}

	private void HandleOnFinishDice1 (int obj)
	{
		HudDiceNotifications notification = new HudDiceNotifications();		
		notification.team = MenuManager.TEAM2;
		notification.value = obj;
		NotifyObservers(notification);
	}

	private void HandleOnButtonPressed(PieButton obj)
	{
		HudNotifications notification = new HudNotifications();		
		notification.button = obj;
		NotifyObservers(notification);
	}

	private void HandleOnBoradButtonPressed(BoardButton obj)
	{
		Debug.Log("HandleOnBoradButtonPressed");
		HudBoardButtonNotifications notification = new HudBoardButtonNotifications();		
		notification.button = obj;
		NotifyObservers(notification);
	}

	protected override IEnumerator Start() {
		yield return 1;
	}

	/// <summary>
	/// Pausing only flips the inherited isPaused flag; no HUD element changes.
	/// </summary>
	public override void Pause() {
		isPaused = true;
	}
	
	public override void UnPause() {
		isPaused = false;
	}
	
	// Update is called once per frame
	protected override void Update () {		
	}

	/// <summary>
	/// Shows the first a sprites of row A and the first b of row B, hiding the rest; with five
	/// sprites and a = 2, indices 0 and 1 show and 2 to 4 hide, a negative count hides all, and a
	/// count past the length shows all.
	/// </summary>
	public void SetScores(int a, int b) {
		for(int i = 0; i < scoreSpritesA.Length; i++) {			
			if(i < a) {
				scoreSpritesA[i].gameObject.SetActive(true);
			} else {
				scoreSpritesA[i].gameObject.SetActive(false);
			}
		}
		for(int i = 0; i < scoreSpritesB.Length; i++) {			
			if(i < b) {
				scoreSpritesB[i].gameObject.SetActive(true);
			} else {
				scoreSpritesB[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetShots(string a, string b) {
		shots[0].text = a;
		shots[1].text = b;
	}

	public void SetShots(int a, int b) {
		for(int i = 0; i < shotSpritesA.Length; i++) {			
			if(i < a) {
				shotSpritesA[i].gameObject.SetActive(true);
			} else {
				shotSpritesA[i].gameObject.SetActive(false);
			}
		}
		for(int i = 0; i < shotSpritesB.Length; i++) {			
			if(i < b) {
				shotSpritesB[i].gameObject.SetActive(true);
			} else {
				shotSpritesB[i].gameObject.SetActive(false);
			}
		}
	}

	public void ShowVersus() {
		versus.SetActive(true);
	}

	public void HideVersus() {
		versus.SetActive(false);
	}

	public void ActivateRolling() {
		rollButtons[0].collider.enabled = true;
		rollButtons[1].collider.enabled = true;
		rollGfxButtons[0].enabled = true;
		rollGfxButtons[1].enabled = true;
	}

	public void DesactivateRolling() {
		rollButtons[0].collider.enabled = false;
		rollButtons[1].collider.enabled = false;
		rollGfxButtons[0].enabled = false;
		rollGfxButtons[1].enabled = false;
	}

	/// <summary>
	/// Enabling the collider lets the button take clicks again after DesactivateAllShotButton
	/// turned it off.
	/// </summary>
	public void ActiveShotButton(int id) {
		boardButtons[id].collider.enabled = true;
		boardButtons[id].ActivateBlink();
	}

	/// <summary>
	/// Only the first two board buttons are handled here.
	/// </summary>
	public void DesactivateAllShotButton() {
		boardButtons[0].collider.enabled = false;
		boardButtons[1].collider.enabled = false;
		boardButtons[0].DeasctivateBlink();
		boardButtons[1].DeasctivateBlink();
	}

	public void ActivateArrow(Vector3 position, Vector3 target, float time) {
		SetupArrow(position, target);
		showArrowTime = time;
		StartCoroutine(ShowArrow(Color.white));
	}

	public void ActivateArrow(Vector3 position, Vector3 target, float time, Color color) {
		SetupArrow(position, target);
		showArrowTime = time;
		StartCoroutine(ShowArrow(color));
	}

	/// <summary>
	/// Both points go from world to screen through the main camera and back to HUD world through
	/// hudCamera, then z is dropped; the angle is atan2 in degrees, so a target straight above
	/// gives 90 and one to the left 180.
	/// </summary>
	private void SetupArrow(Vector3 position, Vector3 target) {
		Vector3 s = Camera.main.WorldToScreenPoint(position);
		Vector3 t = Camera.main.WorldToScreenPoint(target);
		s = hudCamera.ScreenToWorldPoint(s);
		s = s - s.z * Vector3.forward;
		t = hudCamera.ScreenToWorldPoint(t);
		t = t - t.z * Vector3.forward;
		
		Vector3 direction = (t - s).normalized;
		float angle = Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI;
		arrow.transform.position = s;
		arrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}

	/// <summary>
	/// showArrowTime is read when the wait starts, so a later ActivateArrow call does not lengthen
	/// this wait.
	/// </summary>
	private IEnumerator ShowArrow(Color color) {
		arrow.SetActive(true);
		arrow.GetComponentInChildren<UISprite>().color = color;
		yield return new WaitForSeconds(showArrowTime);
		arrow.SetActive(false);
	}

	public void ShowEndGame(int scorel, int scorev, Texture texl, Texture texv) {
		endGameParent.SetActive(true);
		localTexture.mainTexture = texl;
		visitorTexture.mainTexture = texv;
		localScore.text = scorel.ToString();
		visitorScore.text = scorev.ToString();
	}

	/// <summary>
	/// Screen z is zeroed before converting, so the menu lands on the HUD camera's own plane and
	/// not at the world point's depth.
	/// </summary>
	public void ShowPieMenu(Vector3 position) {
		Vector3 s = Camera.main.WorldToScreenPoint(position);
		s -= Vector3.forward * s.z;
		pieMenu.SetActive(true);
		pieMenu.transform.position = hudCamera.ScreenToWorldPoint(s);
	}

	public void HidePieMenu() {
		pieMenu.SetActive(false);
	}
}
