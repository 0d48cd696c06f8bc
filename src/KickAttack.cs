using UnityEngine;

public class KickAttack : MonoBehaviour {

	public int shots = 3;

	/// <summary>
	/// The count is capped at 5 going up. PlayGame ends the game when it reaches 0.
	/// </summary>
	public void AddShot(int sht) {
		shots += sht;
		if(shots > 5) {
			shots = 5;
		}
	}
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
