/*
 * Runs the flick shooting game as a chain of coroutines, one per State value. Each state coroutine
 * loops while state keeps its value, then calls NextState, which starts the private method named
 * after the new state. Start runs Initialize first, which subscribes to ball, input and screen
 * events and sets up the mode chosen by the static settings. Those handlers change state, isGoal
 * and isWaitingResultGame, and the running coroutine reacts on its next frame. Mode 0 counts
 * shots, mode 1 counts down time, and stDoubleKick adds a tap-driven juggle gauge before each
 * shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class FlickGame : PrisaFen.Game {

	/// <summary>
	/// Each name must match a private instance IEnumerator method, since NextState finds the
	/// coroutine through state.ToString().
	/// </summary>
	public enum State {
		InitGame,
		BeginGame,
		PlayGame,
		WaitingResultGame,
		PauseGame,
		EndGame
	}

	[SerializeField]
	private List<AudioSource> audioSources;

	[SerializeField]
	private Ball ball;

	[SerializeField]
	private KeeperLegacy keeper;

	[SerializeField]
	private LevelJauge levelJauge;

	[SerializeField]
	private ParticleSystem missMessage;

	[SerializeField]
	private ParticleSystem goalMessage;

	[SerializeField]
	private GameObject crowdSound;

	[SerializeField]
	private GameObject whouuuSound;

	private ScreenManager screenManager;	
	private KickAttack kickAttack;	
	private TimeAttack timeAttack;
	private BallInput ballInput;		
	private int score;
	private int keeperScore;	
	private bool isWaitingResultGame;
	private bool isGoal;
	private bool isBallOutSide;
	private bool checkForBallCollision;
	private List<float> soundVolumes = new List<float>();
	private bool canJungling = true;

	public State state;

	/// <summary>
	/// Static so the menu scene can set them before loading this scene; 0 is shot-limited kick
	/// attack, 1 is time attack.
	/// </summary>
	public static int stGameMode = 1;
	public static bool stDoubleKick = true;
	public static bool stSoundOn = true;

	/// <summary>
	/// Initialize follows in the Start method.
	/// </summary>
	protected override void Initialize() {
		screenManager = GetComponent<ScreenManager>();
		PrisaFen.ObserverNotification screenNotifications = new PrisaFen.ObserverNotification();
		screenNotifications.observer = this;
		screenNotifications.notification += ScreenNotifictaion;		
		screenManager.Register(screenNotifications);
		screenManager.Initialize();
		screenManager.SetScore(score, keeperScore);

		PrisaFen.ObserverNotification gridNotifications = new PrisaFen.ObserverNotification();
		gridNotifications.observer = this;
		gridNotifications.notification += GridNotifictaion;

		ball.OnGoal += HandleOnGoal;
		ball.OnBallOutSide += HandleOnBallOutSide;
		ball.OnGoalCollision += HandleOnGoalCollision;
		ball.OnCollideWithField += HandleOnCollideWithField;

		ballInput = GetComponent<BallInput>();
		ballInput.OnFinish += HandleOnInputFinish;
		ballInput.OnFinishTap += HandleOnFinishTap;

		kickAttack = GetComponent<KickAttack>();
		timeAttack = GetComponent<TimeAttack>();

		if(stGameMode == 0) {
			kickAttack.enabled = true;
			timeAttack.enabled = false;
			screenManager.KickAttackMode();
			screenManager.UpdateShots(3);
		} else if(stGameMode == 1) {
			kickAttack.enabled = false;
			timeAttack.enabled = true;
			screenManager.TimeAttackMode();
			screenManager.UpdateTime(1f);
		}

		// Volumes are stored before AudioSourceOnOff may zero them, so turning sound back on
		// restores each source by index.
		for(int i = 0; i < audioSources.Count; i++) {
			soundVolumes.Add(audioSources[i].volume);
		}

		screenManager.SoundOn(stSoundOn);
		AudioSourceOnOff();
		if(!stDoubleKick) {
			levelJauge.gameObject.SetActive(false);
		}
	}

	private void HandleOnCollideWithField()
	{
		if(!stDoubleKick) {
			return;
		}

		// A juggle tap arms checkForBallCollision, so only the first field contact after it
		// reopens the gauge, and only when no shot is in progress.
		if(checkForBallCollision) {
			checkForBallCollision = false;
			if(!ballInput.IsShooting) {
				//skip shoot
				ballInput.DesactivateShoot();
				levelJauge.Begin();
				ballInput.ActivateTap();
			}
		}
	}

	private void HandleOnFinishTap()
	{
		// A gauge level of 0.5 adds 325, so the ball is pushed up with 675; canJungling stays
		// false while a real shot is in flight.
		float jungle = levelJauge.GetLevel() * 650f;
		levelJauge.Stop();
		ballInput.ActivateShoot();
		if(stDoubleKick && canJungling) {
			checkForBallCollision = true;
			ball.Shoot(Vector3.up * 350f + Vector3.up * jungle, Vector3.zero);
		}
	}

	private void AudioSourceOnOff()
	{
		for(int i = 0; i < audioSources.Count; i++) {
			audioSources[i].volume = (stSoundOn ? soundVolumes[i] : 0);
		}
		NGUITools.soundVolume = stSoundOn ? 1 : 0;
	}

	private void HandleOnGoalCollision(Vector3 obj)
	{
		// The miss effect is skipped while the goal effect plays or once a goal has counted for
		// this shot.
		if(goalMessage.isPlaying || isGoal) {
			return;
		}
		whouuuSound.audio.Play();
		missMessage.gameObject.transform.position = obj;
		missMessage.Play();
	}

	private void HandleOnBallOutSide()
	{
		isBallOutSide = true;
		if(!stDoubleKick) {
			ballInput.ActivateShoot();
		} else {
			levelJauge.Begin();
			ballInput.ActivateTap();
		}
	}

	private void HandleOnGoal()
	{
		if(!isGoal) {
			goalMessage.Play();
		}
		crowdSound.audio.volume = stSoundOn ? 0.1f : 0;
		isGoal = true;
		if(!stDoubleKick) {
			ballInput.ActivateShoot();
		} else {
			levelJauge.Begin();		
			ballInput.ActivateTap();
		}
		whouuuSound.audio.Stop();
	}

	/// <summary>
	/// dir is the sign of the horizontal component (1 for zero) and xOffSet its magnitude; a
	/// direction of (-3, 0, -4) normalises to (-0.6, 0, -0.8), giving dir -1, xOffSet 0.6, yOffSet
	/// 0.
	/// </summary>
	private void ComputeKeeperOffSets(Vector3 direction, Vector3 rotation, out int dir, out float xOffSet, out float yOffSet)
	{
		Vector3 d = direction.normalized;

		float dotX = Vector3.Dot(d, Vector3.right);
		float dotY = Vector3.Dot(d, Vector3.up);

		if(dotX < 0) {
			dir = -1;
		} else {
			dir = 1;
		}

		xOffSet = dotX * dir;
		yOffSet = dotY;
	}

	private void HandleOnInputFinish(List<Vector3> obj)
	{
		Vector3 f, t;
		ComputeBallForce(obj, out f, out t);
		int d;
		float x, y;
		ComputeKeeperOffSets(f, t, out d, out x, out y);

		// Only forward flicks (z below -5) shoot; z is clamped to the range -3500 to -650, so -200
		// becomes -650 and -5000 becomes -3500, before the force is scaled by 6.
		if(f.z < -5) {
			if(f.z > -650) {
				f += Vector3.forward * (-f.z - 650);
			} 
			if(f.z < -3500) {
				f += Vector3.forward * (-f.z - 3500);
			}
			ball.Shoot(f * 6f, t * 1f);
			keeper.CatchBall(d, x, y);
			isWaitingResultGame = true;
			canJungling = false;
		} else {
			if(!stDoubleKick) {
				ballInput.ActivateShoot();
			} else {
				levelJauge.Begin();
				ballInput.ActivateTap();
			}			
		}
	}

	private void ScreenNotifictaion(PrisaFen.INotificationParam param)
	{
		ScreenNotifications t = param as ScreenNotifications;
		
		// Screen items are told apart by GameObject name, so renaming a button in the scene breaks
		// its handler.
		if(t.item.name == "ButtonUp") {
			SliderUpButton sliderUpButton = t.item.GetComponent<SliderUpButton>();
			// Setting state ends the running PlayGame or PauseGame loop, whose NextState then
			// starts the other one.
			if(sliderUpButton.IsOpen) {
				ball.Pause();
				ballInput.Pause();		
				state = State.PauseGame;
				Debug.Log("Pause");			
			} else {
				ball.UnPause();
				ballInput.UnPause();
				state = State.PlayGame;
				Debug.Log("UnPause");
			}
		} else if(t.item.name == "ButtonMenu") {
			screenManager.ShowWarningPanel();
			screenManager.Pause();
		} else if(t.item.name == "ButtonSound") {
			ButtonOnOff onOff = t.item as ButtonOnOff;
			stSoundOn = !stSoundOn;
			onOff.OnOff(stSoundOn);
			AudioSourceOnOff();
		} else if(t.item.name == "ButtonX") {
			screenManager.HideWarningPanel();
			screenManager.UnPause();
			
		} else if(t.item.name == "ButtonOK") {
			Application.LoadLevel("Menu");
		}
		Debug.Log(t.item.name);
	}

	private void GridNotifictaion(PrisaFen.INotificationParam param)
	{
	}

    /// <summary>
    /// Start (the post-initialization).
    /// </summary>
	protected override IEnumerator Start() {
		Initialize();
		NextState();
		yield return 1;
	}

	protected override void Update() {
	}

	/// <summary>
	/// Base initialization state.
	/// </summary>
	private IEnumerator InitGame() {
		Debug.Log("Init: Enter");
		// The loop runs once: it sets BeginGame, waits one frame and exits.
		while(state == State.InitGame) {
			state = State.BeginGame;
			yield return 0;
		}
		Debug.Log("Init: Exit");
		NextState();
	}

	private IEnumerator BeginGame() {
		Debug.Log("Begin: Enter");
		while(state == State.BeginGame) {
			if(!stDoubleKick) {
				ballInput.ActivateShoot();
			} else {
				levelJauge.Begin();
				ballInput.ActivateTap();				
			}
			state = State.PlayGame;
			isGoal = false;		
			yield return 0;
		}
		Debug.Log("Begin: Exit");
		NextState();
	}

	private IEnumerator PlayGame() {
		Debug.Log("Play: Enter");
		while(state == State.PlayGame) {		
			// R resets ball, keeper and input without touching score or shots.
			if(Input.GetKeyDown(KeyCode.R)) {
				ball.Init();
				keeper.Init();
				if(!stDoubleKick) {
					ballInput.ActivateShoot();
				} else {
					levelJauge.Begin();
					ballInput.ActivateTap();				
				}
				canJungling = true;
			}

			// Mode 0 ends at zero shots left, mode 1 when the timer reaches zero.
			if(stGameMode == 0) {
				if(kickAttack.shots == 0) {
					state = State.EndGame;
				}
			} else if(stGameMode == 1) {
				if(timeAttack.time <= 0) {
					state = State.EndGame;
				}
			}

			if(isWaitingResultGame) {
				isWaitingResultGame = false;
				state = State.WaitingResultGame;
			}

			// The timer counts down only inside this loop, so it stops while waiting for a result
			// or paused; the display gets a 0 to 1 fraction, 30 seconds showing 0.5.
			if(stGameMode == 1) {
				timeAttack.UpdateTime(-Time.deltaTime);				
				screenManager.UpdateTime(timeAttack.time / 60f);
			}			
			yield return 0;
		}
		Debug.Log("Play: Exit");
		NextState();
	}

	private IEnumerator WaitingResultGame() {
		Debug.Log("WaitingResultGame: Enter");
		// The three-second wait gives ball and goal events time to set isGoal before the shot is
		// scored.
		yield return new WaitForSeconds(3.0f);
		if(isGoal) {
			score++;
			screenManager.SetScore(score, keeperScore);
			// In mode 0 a goal adds a shot (KickAttack caps at 5) and a miss removes one; starting
			// from 3, three misses in a row end the game.
			if(stGameMode == 0) {
				kickAttack.AddShot(1);
				screenManager.UpdateShots(kickAttack.shots);
			}					
		} else {
			keeperScore++;
			screenManager.SetScore(score, keeperScore);
			if(stGameMode == 0) {
				kickAttack.AddShot(-1);
				screenManager.UpdateShots(kickAttack.shots);
			}
		}
		ball.Init();
		keeper.Init();
		if(!stDoubleKick) {
			ballInput.ActivateShoot();
		} else {
			levelJauge.Begin();
			ballInput.ActivateTap();				
		}
		canJungling = true;
		// The state is set before NextState so that the PlayGame coroutine is the one started, or
		// PauseGame while the slide-up pause panel is open.
		if(state != State.PauseGame) {
			state = State.PlayGame;
		}
		isGoal = false;
		isWaitingResultGame = false;
		crowdSound.audio.volume = stSoundOn ? 0.5f : 0;
		Debug.Log("WaitingResultGame: Exit");
		NextState();
	}

	private IEnumerator PauseGame() {
		Debug.Log("Pause: Enter");
		while(state == State.PauseGame) {			
			yield return 0;
		}
		Debug.Log("Pause: Exit");
		NextState();
	}

	private IEnumerator EndGame() {
		Debug.Log("End: Enter");
		// The Menu scene is loaded at once; the loop only waits for the scene change.
		Application.LoadLevel("Menu");
		while(state == State.EndGame) {			
			yield return 0;
		}		
		Debug.Log("End: Exit");
		NextState();
	}

	/// <summary>
	/// Go to the next state.
    /// By convention, state name follows the CoroutineHandler method name.
	/// </summary>
	private void NextState() {
		// get state name...
		string methodName = state.ToString();
		// ...and invoke CoroutineHandler
		System.Reflection.MethodInfo info = 
			GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic 
			                                | System.Reflection.BindingFlags.Instance);

		// If no private instance method matches the state name, info is null and this line throws.
		StartCoroutine((IEnumerator)info.Invoke(this, null));
	}
}
