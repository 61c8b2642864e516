/*
 * Shows a monster's health loss as two overlaid fill bars placed on screen above it. ShowDamage
 * sets both fills and the number, then a coroutine drains the red bar down to the green one and
 * hides the bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DamageBar : MonoBehaviour {
	private const int HP_W = 200;

	public Image red;
	public Image green;
	public Text hp_text;

	private readonly Vector3 offset = new Vector3(-100f, 125f, 0f);

	// Use this for initialization
	void Awake () {
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ShowDamage(Monster target, int max, int hp, int damage){
		gameObject.SetActive (true);
		Reposition (target);
		red.fillAmount = (float)hp/(float)max;
		float per = (float)(hp-damage)/(float)max;
		green.fillAmount = per;
		// Example: max 100, hp 80, damage 30 gives red 0.8 and green 0.5. Red then drains at one
		// full bar per second, so it takes about 0.3 s.
		StartCoroutine (DamageAnimation (per));
		int next = hp - damage;
		hp_text.text = next >= 0 ? next.ToString () : "0";
	}

	IEnumerator DamageAnimation(float f){
		while (true) {
			red.fillAmount -= Time.deltaTime;
			if (red.fillAmount <= f || red.fillAmount <= 0f) {
				red.fillAmount = f;
				break;
			}
			yield return null;
		}
		yield return new WaitForSeconds (0.25f);
		gameObject.SetActive (false);
	}

	private void Reposition(Monster target){
		transform.position = Camera.main.WorldToScreenPoint(target.transform.position) + offset;
	}
}
