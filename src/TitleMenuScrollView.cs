using UnityEngine;

/// <summary>
/// The town's list panel: carried items, skills and spells to learn, the shop, and the tutorial
/// panel. ShowItems(false) and ShowSkill(false) open their list; true redraws it after a change.
/// </summary>
public class TitleMenuScrollView : MonoBehaviour {

  public Dialog dialog;
  public GameObject list;
  public Transform content;
  public HeroItemCell heroItemCell;
  public SkillCell skillCell;
  public ShopCell shopCell;
  public Tutorial tutorial;

  /// <summary>
  /// Set by ShowStore and cleared by ShowSkill(false), so a redraw keeps the mode it was opened in.
  /// </summary>
  private bool isPurchase = false;

  public bool IsVisible() {
    return list.activeSelf || dialog.gameObject.activeSelf || tutorial.gameObject.activeSelf;
  }

  /// <summary>
  /// The hero in town holds what the save carries (Hero.Start reads it), and deleting goes through
  /// the hero, so the cells are bound to the hero's own entries.
  /// </summary>
  public void ShowItems(bool redraw) {
    if (!redraw) {
      Open();
    }
    ClearCells();
    Hero hero = FindObjectOfType<Hero>();
    foreach (Item i in hero.GetItems()) {
      HeroItemCell cell = Instantiate(heroItemCell);
      cell.transform.parent = content;
      cell.SetModel(i);
    }
    foreach (Equipment e in hero.GetEquipment()) {
      HeroItemCell cell = Instantiate(heroItemCell);
      cell.transform.parent = content;
      cell.SetModel(e);
    }
  }

  /// <summary>
  /// Lists the skills and then the spells that the save does not own yet (HasSkillN, HasMagicN
  /// with N the id), priced in books, or in money once ShowStore has opened the list.
  /// </summary>
  public void ShowSkill(bool redraw) {
    if (!redraw) {
      isPurchase = false;
      Open();
    }
    ClearCells();
    SaveData save = FindObjectOfType<SaveData>();
    GameData gameData = FindObjectOfType<GameData>();
    bool[] hasSkill = { save.HasSkill1(), save.HasSkill2(), save.HasSkill3(), save.HasSkill4(), save.HasSkill5(), save.HasSkill6(), save.HasSkill7(), save.HasSkill8(), save.HasSkill9(), save.HasSkill10(), save.HasSkill11(), save.HasSkill12(), save.HasSkill13(), save.HasSkill14(), save.HasSkill15(), save.HasSkill16(), save.HasSkill17(), save.HasSkill18() };
    bool[] hasMagic = { save.HasMagic1(), save.HasMagic2(), save.HasMagic3(), save.HasMagic4(), save.HasMagic5(), save.HasMagic6(), save.HasMagic7(), save.HasMagic8(), save.HasMagic9(), save.HasMagic10(), save.HasMagic11(), save.HasMagic12(), save.HasMagic13(), save.HasMagic14(), save.HasMagic15(), save.HasMagic16() };
    foreach (Skill s in gameData.GetSkillList()) {
      if (!hasSkill[s.skill_id - 1]) {
        SkillCell cell = Instantiate(skillCell);
        cell.transform.parent = content;
        cell.SetModel(s);
        if (isPurchase) {
          cell.SetPurchase();
        }
      }
    }
    foreach (Magic m in gameData.GetMagicList()) {
      if (!hasMagic[m.magic_id - 1]) {
        SkillCell cell = Instantiate(skillCell);
        cell.transform.parent = content;
        cell.SetModel(m);
        if (isPurchase) {
          cell.SetPurchase();
        }
      }
    }
  }

  /// <summary>
  /// The store: the same list as ShowSkill, bought with real money through the purchaser.
  /// </summary>
  public void ShowStore() {
    isPurchase = true;
    Open();
    ShowSkill(true);
  }

  /// <summary>
  /// Entries with a cost of 0 (coins, books, crystals) are not for sale.
  /// </summary>
  public void ShowShop() {
    Open();
    ClearCells();
    GameData gameData = FindObjectOfType<GameData>();
    foreach (Item i in gameData.GetItemList()) {
      if (i.cost > 0) {
        ShopCell cell = Instantiate(shopCell);
        cell.transform.parent = content;
        cell.SetModel(i);
      }
    }
    foreach (Equipment e in gameData.GetEquipmentList()) {
      if (e.cost > 0) {
        ShopCell cell = Instantiate(shopCell);
        cell.transform.parent = content;
        cell.SetModel(e);
      }
    }
  }

  public void ShowTutorials() {
    tutorial.gameObject.SetActive(true);
  }

  void Open() {
    SoundManager.PlaySE(SoundManager.SE.BUTTON_TAB);
    list.SetActive(true);
  }

  void ClearCells() {
    for (int i = 0; i < content.childCount; i++) {
      Destroy(content.GetChild(i).gameObject);
    }
  }
}
