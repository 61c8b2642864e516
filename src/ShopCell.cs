/*
 * Shows one shop entry, an Item or an Equipment, with its icon, localized text and price, and buys
 * it on tap. The SetModel overload that ran decides the path, because OnClickBuy treats a null
 * e_model as an item purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCell : MonoBehaviour {

  private static SpriteManager sm;
  public Image icon;
  public Text name;
  public Text description;
  public Text cost;
  private Item i_model;
  private Equipment e_model;

  // Use this for initialization
  void Awake () {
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

  public void SetModel(Item model) {
    i_model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    name.text = Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
    cost.text = model.cost.ToString();
  }

  public void SetModel(Equipment model) {
    e_model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    name.text = Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
    cost.text = model.cost.ToString();
  }

  /// <summary>
  /// A purchase needs free inventory space, checked for equipment as well, and coins at least equal
  /// to the cost; 100 coins buy a 100-coin entry and leave 0. If either check fails, nothing
  /// happens: no sound, no message.
  /// </summary>
  public void OnClickBuy() {
    var hero = FindObjectOfType<Hero>();
    if (!hero.IsItemLimit()) {
      if (e_model == null) {
        if (hero.GetCoin() >= i_model.cost) {
          hero.AddCoin(-i_model.cost);
          hero.AddItem(i_model);
          SoundManager.PlaySE(SoundManager.SE.BUY);
        }
      } else {
        if (hero.GetCoin() >= e_model.cost) {
          hero.AddCoin(-e_model.cost);
          hero.AddEquipment(e_model);
          SoundManager.PlaySE(SoundManager.SE.BUY);
        }
      }
    }
  }
}
