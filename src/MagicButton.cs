using UnityEngine;
using UnityEngine.UI;

public class MagicButton : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		// Set once, so magic learned later only shows once this object is created again.
		SaveData save = FindObjectOfType<SaveData> ();
		Button button = GetComponent<Button> ();
		button.interactable = save.HasSomeMagic ();
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
