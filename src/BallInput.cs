using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the player's finger: a swipe while shooting is active, or a tap while tapping is active.
/// </summary>
public class BallInput : MonoBehaviour {

	public event System.Action<List<Vector3>> OnFinish;
	public event System.Action OnFinishTap;

	/// <summary>
	/// A press that moves less than this many pixels is a tap.
	/// </summary>
	[SerializeField]
	private float tapDistance = 10f;

	private bool canShoot;
	private bool canTap;
	private bool isPaused;
	private bool isPressed;
	private List<Vector3> points = new List<Vector3>();

	/// <summary>
	/// True while a swipe is being drawn with shooting active.
	/// </summary>
	public bool IsShooting {
		get { return canShoot && isPressed && (points[points.Count - 1] - points[0]).magnitude >= tapDistance; }
	}

	public void ActivateShoot() {
		canShoot = true;
	}

	public void DesactivateShoot() {
		canShoot = false;
	}

	public void ActivateTap() {
		canTap = true;
	}

	public void Pause() {
		isPaused = true;
		isPressed = false;
	}

	public void UnPause() {
		isPaused = false;
	}

	// Update is called once per frame
	void Update () {
		if(isPaused) {
			return;
		}
		if(Input.GetMouseButtonDown(0)) {
			isPressed = true;
			points.Clear();
		}
		if(!isPressed) {
			return;
		}
		points.Add(Input.mousePosition);
		if(!Input.GetMouseButtonUp(0)) {
			return;
		}
		isPressed = false;
		bool isTap = (points[points.Count - 1] - points[0]).magnitude < tapDistance;
		if(isTap && canTap) {
			canTap = false;
			Debug.Log("Tap");
			if(OnFinishTap != null) {
				OnFinishTap();
			}
		} else if(!isTap && canShoot) {
			canShoot = false;
			canTap = false;
			Debug.Log("Swipe: " + points[0] + " to " + points[points.Count - 1]);
			if(OnFinish != null) {
				OnFinish(new List<Vector3>(points));
			}
		}
	}
}
