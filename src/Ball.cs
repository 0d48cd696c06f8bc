using UnityEngine;

/// <summary>
/// The flick game's ball: a shot is a force and a torque on its rigidbody, and what it meets on
/// its flight is told to the game.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ball : MonoBehaviour {

	public event System.Action OnGoal;
	public event System.Action OnBallOutSide;
	public event System.Action<Vector3> OnGoalCollision;
	public event System.Action OnCollideWithField;

	private Vector3 startPosition;
	private Vector3 pausedVelocity;
	private bool isPaused;

	public void Shoot(Vector3 force, Vector3 torque) {
		rigidbody.isKinematic = false;
		rigidbody.AddForce(force);
		rigidbody.AddTorque(torque);
		Debug.Log("Ball shot: " + force);
	}

	/// <summary>
	/// Puts the ball back on its spot, at rest, for the next shot.
	/// </summary>
	public void Init() {
		isPaused = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.isKinematic = true;
		transform.position = startPosition;
	}

	public void Pause() {
		if(isPaused) {
			return;
		}
		isPaused = true;
		pausedVelocity = rigidbody.velocity;
		rigidbody.velocity = Vector3.zero;
		rigidbody.isKinematic = true;
	}

	public void UnPause() {
		if(!isPaused) {
			return;
		}
		isPaused = false;
		rigidbody.isKinematic = pausedVelocity == Vector3.zero;
		rigidbody.velocity = pausedVelocity;
	}

	// Use this for initialization
	void Start () {
		startPosition = transform.position;
		rigidbody.isKinematic = true;
	}

	/// <summary>
	/// The goal mouth and the out zones are triggers, told apart by their tag.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		Debug.Log("Ball: " + other.tag + " at " + transform.position);
		if(other.tag == "Goal" && OnGoal != null) {
			OnGoal();
		} else if(other.tag == "Out" && OnBallOutSide != null) {
			OnBallOutSide();
		}
	}

	/// <summary>
	/// The field is tagged Field; any other solid (posts, crossbar, keeper) is a goal collision.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "Field") {
			if(OnCollideWithField != null) {
				OnCollideWithField();
			}
			return;
		}
		Debug.Log("Ball hits " + collision.gameObject.name + " at " + collision.contacts[0].point);
		if(OnGoalCollision != null) {
			OnGoalCollision(collision.contacts[0].point);
		}
	}
}
