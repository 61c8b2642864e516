/*
 * Shows one Magic entry in the game menu list and lets the player cast it. SetModel fills the
 * icon, localized name, description and cost text. OnClickUse opens the parent
 * GameMenuScrollView's dialog with a cast button on L, Cancel on R and the centre hidden, and
 * OnDialogClicked handles the answer.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSkillCell : MonoBehaviour {

  /// <summary>
  /// Shared by all cells and set by the first Awake; SetModel relies on it.
  /// </summary>
  private static SpriteManager sm;
  public Image icon;
  public Text name;
  public Text description;
  public Text cost;

  private Magic model;
  // Use this for initialization
  void Awake() {
    if (sm == null) {
      sm = FindObjectOfType<SpriteManager>();
    }
  }

  // Use this for initialization
  void Start () {
	  
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public void SetModel(Magic model) {
    this.model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    name.text = Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
    cost.text = model.a.ToString();
  }

  public void OnClickUse() {
    var scroll = GetComponentInParent<GameMenuScrollView>();
    scroll.dialog.SetText(Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u, Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u);
    scroll.dialog.SetDialogButtonC(false, null);
    scroll.dialog.SetDialogButtonL(true, string.Format("use MP {0}", model.a));
    scroll.dialog.SetDialogButtonR(true, "Cancel");
    Dialog.OnClicked onClick = new Dialog.OnClicked(OnDialogClicked);
      scroll.dialog.ShowDialog(onClick);
    SoundManager.PlaySE(SoundManager.SE.BUTTON);
  }

  /// <summary>
  /// L casts through hero.UseMagic(true, model) and closes the menu; any other result only plays
  /// the cancel sound. The dialog closes either way.
  /// </summary>
  public void OnDialogClicked(Dialog.ClickResult result) {
    var scroll = GetComponentInParent<GameMenuScrollView>();
    if (result == Dialog.ClickResult.L_Clicked) {
      var hero = FindObjectOfType<Hero>();
      hero.UseMagic(true, model);
      scroll.Close();
    } else {
      SoundManager.PlaySE(SoundManager.SE.CANCEL_ITEM);
    }
    scroll.dialog.CloseDialog();
  }
}
