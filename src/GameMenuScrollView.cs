using UnityEngine;

/// <summary>
/// The dungeon's list panel (the hero's items or spells) and its dialog. The cells are made
/// children of content, which lies under this object, so they find it with GetComponentInParent.
/// </summary>
public class GameMenuScrollView : MonoBehaviour {

  /// <summary>
  /// Going back to town always costs this many crystals, which is what one watched mail ad gives.
  /// </summary>
  const int UseCrystalCount = 5;

  public Dialog dialog;
  public GameObject list;
  public Transform content;
  public HeroItemCell heroItemCell;
  public HeroSkillCell heroSkillCell;

  public int GetUseCrystalCount() {
    return UseCrystalCount;
  }

  public bool IsVisible() {
    return list.activeSelf || dialog.gameObject.activeSelf;
  }

  public void Close() {
    list.SetActive(false);
  }

  public void ShowHeroItem() {
    SoundManager.PlaySE(SoundManager.SE.BUTTON_TAB);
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
    list.SetActive(true);
  }

  /// <summary>
  /// Lists the spells of GameData whose HasMagicN the save answers true, N being the magic_id.
  /// </summary>
  public void ShowHeroMagic() {
    SoundManager.PlaySE(SoundManager.SE.BUTTON_TAB);
    ClearCells();
    SaveData save = FindObjectOfType<SaveData>();
    GameData gameData = FindObjectOfType<GameData>();
    bool[] has = { save.HasMagic1(), save.HasMagic2(), save.HasMagic3(), save.HasMagic4(), save.HasMagic5(), save.HasMagic6(), save.HasMagic7(), save.HasMagic8(), save.HasMagic9(), save.HasMagic10(), save.HasMagic11(), save.HasMagic12(), save.HasMagic13(), save.HasMagic14(), save.HasMagic15(), save.HasMagic16() };
    foreach (Magic m in gameData.GetMagicList()) {
      if (has[m.magic_id - 1]) {
        HeroSkillCell cell = Instantiate(heroSkillCell);
        cell.transform.parent = content;
        cell.SetModel(m);
      }
    }
    list.SetActive(true);
  }

  /// <summary>
  /// With enough crystals the dialog asks Yes or No; with too few it only says how many are needed.
  /// </summary>
  public void ShowReturnDialog() {
    SoundManager.PlaySE(SoundManager.SE.BUTTON_TAB);
    Hero hero = FindObjectOfType<Hero>();
    if (hero.GetCrystal() >= GetUseCrystalCount()) {
      dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Return_Town_OK), string.Format(TextManager.GetMessageDescription(TextManager.Message.Return_Town_OK), GetUseCrystalCount()));
      dialog.SetDialogButtonC(false, null);
      dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.YES));
      dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.NO));
      dialog.ShowDialog(OnReturnClicked);
    } else {
      dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Return_Town_NG), string.Format(TextManager.GetMessageDescription(TextManager.Message.Return_Town_NG), GetUseCrystalCount(), hero.GetCrystal()));
      dialog.SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
      dialog.SetDialogButtonL(false, null);
      dialog.SetDialogButtonR(false, null);
      dialog.ShowDialog(null);
    }
  }

  void OnReturnClicked(Dialog.ClickResult result) {
    if (result == Dialog.ClickResult.L_Clicked) {
      Hero hero = FindObjectOfType<Hero>();
      hero.AddCrystal(-GetUseCrystalCount());
      GameManager gameManager = FindObjectOfType<GameManager>();
      gameManager.Return();
    }
  }

  public void ShowAdDialog() {
    SoundManager.PlaySE(SoundManager.SE.BUTTON_TAB);
    dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Dialog_Get_Crystal), TextManager.GetMessageDescription(TextManager.Message.Dialog_Get_Crystal));
    dialog.SetDialogButtonC(false, null);
    dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.WATCH));
    dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.NO));
    dialog.ShowDialog(OnAdClicked);
  }

  void OnAdClicked(Dialog.ClickResult result) {
    if (result == Dialog.ClickResult.L_Clicked) {
      // Music is stopped before the ad so the two do not play together.
      SoundManager.StopBGM();
      AdButton ads = FindObjectOfType<AdButton>();
      ads.ShowAds(AdButton.RewordType.Gem);
    } else {
      SoundManager.PlaySE(SoundManager.SE.BUTTON);
    }
  }

  void ClearCells() {
    for (int i = 0; i < content.childCount; i++) {
      Destroy(content.GetChild(i).gameObject);
    }
  }
}
