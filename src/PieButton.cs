using UnityEngine;

public class PieButton : MonoBehaviour {

    UIButton uiButton;
    public event System.Action<PieButton> OnButtonPressed;

    public void ButtonPressed()
    {
        if (OnButtonPressed!=null)
            OnButtonPressed(this);
    }
	// Use this for initialization
	void Start () 
    {
        uiButton = GetComponent<UIButton>();
        // NGUI finds ButtonPressed by its name string, so renaming the method silently breaks the
        // click.
        EventDelegate ev1 = new EventDelegate(this, "ButtonPressed"); 
        uiButton.onClick.Add(ev1);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
