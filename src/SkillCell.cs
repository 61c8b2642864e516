/*
 * Shows one Skill or Magic for sale in the title menu and buys it in one of two ways. By default
 * the price is paid in the hero's books and the unlock is recorded in SaveData. After SetPurchase
 * the cell shows a store price from the purchaser and hands the purchase to it. A null s_model
 * selects the Magic path.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCell : MonoBehaviour {

  /// <summary>
  /// Static caches shared by all cells: sm and purchaser are found in Awake, and scroll is found on
  /// the first buy click.
  /// </summary>
  private static TitleMenuScrollView scroll;
  private static SpriteManager sm;
  private static CompleteProject.Purchaser purchaser;
  public Image icon;
  public Text name;
  public Text description;
  public Image bookImage;
  public Text cost;

  private Skill s_model;
  private Magic m_model;
  /// <summary>
  /// False means paying in books; SetPurchase turns this on for this cell only, and nothing turns
  /// it off.
  /// </summary>
  private bool isPurchase = false;

  // Use this for initialization
  void Awake () {
    if (sm == null) {
      sm = FindObjectOfType<SpriteManager>();
    }
    if (purchaser == null) {
      purchaser = FindObjectOfType<CompleteProject.Purchaser>();
    }
  }

  // Use this for initialization
  void Start () {
	  
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public void SetModel(Skill model) {
    s_model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    name.text = Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
    cost.text = model.cost.ToString();
  }

  public void SetModel(Magic model) {
    m_model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    name.text = Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
    cost.text = model.cost.ToString();
  }

  /// <summary>
  /// In book mode the cost is deducted only when the hero has at least that many books; 5 books buy
  /// a 5-book entry and leave 0. The list is then rebuilt with ShowSkill(true), and too few books
  /// does nothing.
  /// </summary>
  public void OnClickBuy() {
    if (scroll == null) {
      scroll = FindObjectOfType<TitleMenuScrollView>();
    }
    var hero = FindObjectOfType<Hero>();
    if (s_model == null) {
      if (isPurchase) {
        purchaser.BuyMagic(m_model.magic_id);
      } else {
        if (hero.GetBook() >= m_model.cost) {
            hero.AddBook(- m_model.cost);
            var saveData = FindObjectOfType<SaveData>();
            saveData.BuyMagic(m_model.magic_id);
            SoundManager.PlaySE(SoundManager.SE.BUY);
            scroll.ShowSkill(true);
        }
      }
    } else {
      if (isPurchase) {
        purchaser.BuySkill(s_model.skill_id);
      } else {
        if (hero.GetBook() >= s_model.cost) {
            hero.AddBook(- s_model.cost);
            var saveData = FindObjectOfType<SaveData>();
            saveData.BuySkill(s_model.skill_id);
            SoundManager.PlaySE(SoundManager.SE.BUY);
            scroll.ShowSkill(true);
        }
      }
    }
  }

  /// <summary>
  /// Must follow SetModel, since it reads the stored model to fetch the price text.
  /// </summary>
  public void SetPurchase() {
    isPurchase = true;
    bookImage.enabled = false;

    if (s_model == null) {
      cost.text = purchaser.MagicPrice(m_model.magic_id);
    } else {
      cost.text = purchaser.SkillPrice(s_model.skill_id);
    }
  }
}
