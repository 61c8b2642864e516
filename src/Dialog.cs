/*
 * Drives a panel with a title, a description and up to three labelled buttons. Callers set the
 * texts and which buttons are visible, then ShowDialog activates the panel and stores a callback.
 * Each button handler hides the panel before reporting which button was pressed, so the callback
 * can reopen or reconfigure it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour {
	public Text title;
	public Text description;
	public Button button_C;
	public Text button_text_C;
	public Button button_L;
	public Text button_text_L;
	public Button button_R;
	public Text button_text_R;

	public enum ClickResult{
		CloseClicked,
		C_Clicked,
		L_Clicked,
		R_Clicked,
	}
	public delegate void OnClicked(ClickResult result);
	private OnClicked callback;

	public void SetText (string title_str, string description_str) {
		title.text = title_str;
		description.text = description_str;
	}

	public void SetDialogButtonC(bool visible, string name){
		button_C.gameObject.SetActive (visible);
		// A hidden button keeps its previous label; the label is only rewritten when the button is
		// shown.
		if (visible) {
			button_text_C.text = name;
		}
	}

	public void SetDialogButtonR(bool visible, string name){
		button_R.gameObject.SetActive (visible);
		if (visible) {
			button_text_R.text = name;
		}
	}

	public void SetDialogButtonL(bool visible, string name){
		button_L.gameObject.SetActive (visible);
		if (visible) {
			button_text_L.text = name;
		}
	}

	public void ShowDialog(OnClicked onClicked){
		gameObject.SetActive (true);
		callback = onClicked;
	}

	/// <summary>
	/// Hides the panel without invoking the callback, unlike OnClickClose.
	/// </summary>
	public void CloseDialog(){
		gameObject.SetActive (false);
	}

	public void OnClickC(){
		gameObject.SetActive (false);
		if (callback!=null) {
			callback (ClickResult.C_Clicked);
		}
	}

	public void OnClickR(){
		gameObject.SetActive (false);
		if (callback!=null) {
			callback (ClickResult.R_Clicked);
		}
	}

	public void OnClickL(){
		gameObject.SetActive (false);
		if (callback!=null) {
			callback (ClickResult.L_Clicked);
		}
	}

	public void OnClickClose(){
		gameObject.SetActive (false);
		if (callback!=null) {
			callback (ClickResult.CloseClicked);
		}
	}
}
