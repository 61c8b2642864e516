/*
 * Runs the in-dungeon HUD: each menu button opens its panel only on the hero's turn and only while
 * no other panel is in the way. On a new floor it fades the floor number in and out and leaves a
 * dimmed copy on screen. On death it offers an ad: if the ad finishes, half the hero's coins and
 * books are saved before ToFloor; any other ad outcome calls ToFloor with no reward, and declining
 * calls Return.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameUI : MonoBehaviour {

	public GameMenuScrollView scrollView;
	public GameManager gameManager;
	public GameObject heroStatus;
	public GameObject setting;
	public Image map;
	public UIToast toast;
	public TutorialDialog tutorialDialog;
	public Button crystalButton;
	public Text floorText_all_time;
	public Text floorText;

	void Start(){
		SaveData save = FindObjectOfType<SaveData> ();
		CheckCrystalButton (save.GetGem());
	}

	void Update(){
	}

	/// <summary>
	/// Reaches the tutorial only when the gem count is at least the scroll view's required crystal
	/// count and the save reports a first crystal; for example, req 3 with 3 gems proceeds, but
	/// with 2 gems it does nothing.
	/// </summary>
	public void CheckCrystalButton(int crystal){
		int req = scrollView.GetUseCrystalCount ();
		if (req <= crystal) {
			SaveData save = FindObjectOfType<SaveData> ();
			if (save.IsFirstCrystal()) {
				GameUI gameUI = FindObjectOfType<GameUI> ();
				gameUI.tutorialDialog.ShowCrystal ();
			}

		}
	}

	/// <summary>
	/// The center button is hidden and only the left (watch) and right (no) buttons are shown, so
	/// the reply reaches OnDialogDieClicked as either L_Clicked or the other branch.
	/// </summary>
	public void ShowDieDialog(){
		scrollView.dialog.SetDialogButtonC (false, null);
		scrollView.dialog.SetDialogButtonL (true, TextManager.GetButtonText (TextManager.Button.WATCH));
		scrollView.dialog.SetDialogButtonR (true, TextManager.GetButtonText (TextManager.Button.NO));
		scrollView.dialog.SetText (TextManager.GetMessageTitle(TextManager.Message.Return_Dungeon), TextManager.GetMessageDescription(TextManager.Message.Return_Dungeon));
		Dialog.OnClicked onClicked = new Dialog.OnClicked (OnDialogDieClicked);
		scrollView.dialog.ShowDialog (onClicked);
	}

	public void OnDialogDieClicked(Dialog.ClickResult result){
		SoundManager.StopBGM ();
		if (result == Dialog.ClickResult.L_Clicked) {
			// 広告見る
			UnityAdsExample ad = FindObjectOfType<UnityAdsExample> ();
			// The last two callbacks are both OnFailed, so every outcome except the first ends in
			// ToFloor without the reward.
			ad.ShowAd (OnFinished,OnFailed,OnFailed);
		} else {
			SoundManager.PlaySE (SoundManager.SE.DIE_TO_RETURN, 0.5f);
            GameManager gameManager = FindObjectOfType<GameManager> ();
			gameManager.Return ();
		}
	}

	private void OnFinished(){
		Hero hero = FindObjectOfType<Hero> ();
		SaveData save = FindObjectOfType<SaveData> ();
		// Integer division rounds down: a hero holding 7 coins adds 3.
		save.AddCoin (hero.GetCoin ()/2);
		save.AddBook (hero.GetBook()/2);
		GameManager gameManager = FindObjectOfType<GameManager> ();
		gameManager.ToFloor ();
	}

	/// <summary>
	/// 失敗
	/// </summary>
	private void OnFailed(){
		GameManager gameManager = FindObjectOfType<GameManager> ();
		gameManager.ToFloor ();
    }

    /// <summary>
    /// スキップ
    /// </summary>
    private void OnSkipped()
    {
        GameManager gameManager = FindObjectOfType<GameManager>();
        gameManager.ToFloor();
    }

    public void ShowFloor(int floor){
		StartCoroutine (_ShowFloor(floor));
	}


	/// <summary>
	/// Floor表示
	/// </summary>
	private IEnumerator _ShowFloor(int floor){

		floorText.text = string.Format ("FLOOR {0}", floor);
		Color color = floorText.color;

        // The always-visible label copies the text and the current color of floorText before the
        // fade changes it.
        floorText_all_time.color = color;
		floorText_all_time.text = floorText.text;

		// Alpha rises by 2 per second, so a fade from 0 takes about half a second; the value is
		// then set to exactly 1 because the last step can overshoot.
		while (color.a < 1) {
			floorText.color = color;
			color.a += Time.deltaTime * 2;
			yield return null;
		}
		color.a = 1;
		floorText.color = color;

		// 1s待つ
		yield return new WaitForSeconds(1);


		// The fade-out mirrors the fade-in and ends at exactly 0, so the next call to ShowFloor
		// starts its fade-in from transparent.
		while (color.a > 0) {
			floorText.color = color;
			color.a -= Time.deltaTime * 2;
			yield return null;
		}
		color.a = 0;
		floorText.color = color;

        // The persistent label is left at half opacity with the same RGB as floorText.
        color.a = 0.5f;
        floorText_all_time.color = color;

    }



	/// <summary>
	/// アイテムボタンを押したとき
	/// </summary>
	public void OnClickItem(){
		if (!gameManager.IsHeroTurn ()) {
			return;
		}
		// Item and magic are also blocked while settings or hero status is open.
		if (setting.activeSelf || heroStatus.activeSelf) {
			return;
		}
		scrollView.ShowHeroItem ();
	}

	/// <summary>
	/// 魔法ボタンを押したとき
	/// </summary>
	public void OnClickMagic(){
		if (!gameManager.IsHeroTurn ()) {
			return;
		}
		if (setting.activeSelf || heroStatus.activeSelf) {
			return;
		}
		scrollView.ShowHeroMagic ();
	}

	/// <summary>
	/// ステータスボタンを押したとき
	/// </summary>
	public void OnClickStatus(){
		if (!gameManager.IsHeroTurn ()) {
			return;
		}
		// Status stays closed while any scroll view panel is showing.
		if (scrollView.IsVisible ()) {
			return;
		}
		if (setting.activeSelf) {
			return;
		}
		SoundManager.PlaySE (SoundManager.SE.BUTTON_TAB);
		heroStatus.SetActive (true);
	}

	/// <summary>
	/// クリスタルボタンを押したとき
	/// </summary>
	public void OnClickCrystal(){
		if (!gameManager.IsHeroTurn ()) {
			return;
		}
		if (scrollView.IsVisible ()) {
			return;
		}
		scrollView.ShowReturnDialog ();
	}


	/// <summary>
	/// 手紙ボタンを押したとき
	/// </summary>
	public void OnClickMail(){
		if (!gameManager.IsHeroTurn ()) {
			return;
		}
		if (scrollView.IsVisible ()) {
			return;
		}
		scrollView.ShowAdDialog ();
	}

	/// <summary>
	/// セッティングボタンを押したとき
	/// </summary>
	public void OnClickSetting(){
		if (!gameManager.IsHeroTurn ()) {
			return;
		}
		if (scrollView.IsVisible ()) {
			return;
		}
		if (heroStatus.activeSelf) {
			return;
		}
		SoundManager.PlaySE (SoundManager.SE.BUTTON_TAB);
		setting.SetActive (true);
	}

	/// <summary>
	/// なにか見えてるかどうか
	/// </summary>
	/// <returns><c>true</c>, if visible was ised, <c>false</c> otherwise.</returns>
	public bool IsVisible(){
		// Also counts the tutorial dialog, which the button handlers themselves don't check.
		return scrollView.IsVisible () || heroStatus.activeSelf || setting.activeSelf || tutorialDialog.gameObject.activeSelf;
	}

}
