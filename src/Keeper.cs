using UnityEngine;

public class Keeper : MonoBehaviour {

	private Animator animator;
	private int indexAnim = 2;
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			// Starting from 2, the first clicks give 1 and 0, and after that Region cycles 0 to
			// -4.
			indexAnim--;
			if(indexAnim == -5) {
				indexAnim = 0;				
			}			
			animator.SetInteger("Region", indexAnim);
		}
	}
}
