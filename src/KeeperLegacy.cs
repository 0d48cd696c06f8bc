/*
 * Plays the goalkeeper's legacy Animation clips: Init returns to idle, and CatchBall picks a dive
 * clip from the shot's horizontal and vertical offsets, mirroring the keeper and tweening its
 * position for side dives. Each frame the collider is snapped to the spine bone so it follows the
 * animated body.
 */
using UnityEngine;

public class KeeperLegacy : MonoBehaviour {

	[SerializeField]
	private Transform keeperCollider;
	[SerializeField]
	private Transform spine;
	
	private int indexAnim = 2;
	private TweenPosition tweenPosition;
	private string[] animationNames = {		
		"second_player_idle",
		"central_catch 1",
		"high_catch 1",
		"high_right_catch 1",
		"left_catch 1",
		"long_right_catch 1",
		"low_catch 1",
		"start_possition 1"
	};
	
	public void Init() {
		animation.Play("second_player_idle");
	}

	public void CatchBall(int dir, float xOffSet, float yOffSet) {
		// With x 0.6, y 0.8 and dir -1, scale becomes (-0.4, 0.4, 0.4) and the tween runs to from
		// plus 2.4 up and 1.1 left; an x of 0.95 or more starts no clip.
		if(xOffSet < 0.05f) {
			if(yOffSet < 0.1f) {
				animation.Play("low_catch 1");
			} else if(yOffSet < 0.25f) {
				animation.Play("central_catch 1");
			} else if(yOffSet < 1f) {
				animation.Play("high_catch 1");
			}
		} else if(xOffSet < 0.95f) {
			transform.localScale = new Vector3(0.4f * dir, 0.4f, 0.4f);
			if(yOffSet < 0.1f) {
				animation.Play("long_right_catch 1");
			} else {
				tweenPosition.enabled = true;
				tweenPosition.ResetToBeginning();
				tweenPosition.to = tweenPosition.from + Vector3.up * 3f * yOffSet + Vector3.right * (0.5f + xOffSet) * dir;
				tweenPosition.duration = animation["long_right_catch 1"].length;
				tweenPosition.PlayForward();
				animation.Play("long_right_catch 1");
			}
		} 
	}

	// Use this for initialization
	void Start () {
		tweenPosition = GetComponent<TweenPosition>();
		tweenPosition.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		keeperCollider.position = spine.position;
		keeperCollider.rotation = spine.rotation;
	}
}
