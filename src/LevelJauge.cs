using UnityEngine;

/// <summary>
/// The double kick gauge: while running, its level goes up and down between 0 and 1, shown as the
/// fill of its sprite.
/// </summary>
public class LevelJauge : MonoBehaviour {

	/// <summary>
	/// Seconds for the level to go from 0 to 1.
	/// </summary>
	[SerializeField]
	private float period = 1f;

	private UISprite sprite;
	private bool isRunning;
	private float level;
	private float direction = 1f;

	public void Begin() {
		isRunning = true;
		level = 0;
		direction = 1f;
		Debug.Log("Gauge: Begin");
	}

	public void Stop() {
		isRunning = false;
		Debug.Log("Gauge: Stop at " + level.ToString("F2"));
	}

	public float GetLevel() {
		return level;
	}

	// Use this for initialization
	void Start () {
		sprite = GetComponent<UISprite>();
	}

	// Update is called once per frame
	void Update () {
		if(!isRunning) {
			return;
		}
		level += direction * Time.deltaTime / period;
		if(level >= 1f || level <= 0f) {
			level = Mathf.Clamp01(level);
			direction = -direction;
		}
		sprite.fillAmount = level;
	}
}
