using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class UIRootAdjustment : MonoBehaviour {

	private UIRoot mRoot;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		mRoot = GetComponent<UIRoot>();
		// This runs only in Start, so later changes to the screen size are not followed.
		mRoot.manualHeight = Screen.height;
	}

	// Update is called once per frame
	void Update () {
	}
}
