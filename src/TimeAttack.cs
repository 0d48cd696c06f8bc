using UnityEngine;

public class TimeAttack : MonoBehaviour {

	public float time = 60f;

	/// <summary>
	/// The time is clamped at 0 so the time bar never shows a negative value and the &lt;= 0 check
	/// ends the game.
	/// </summary>
	public void UpdateTime(float t) {
		time += t;
		if(time < 0) {
			time = 0;
		}
	}

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
