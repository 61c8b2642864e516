/*
 * Shows one inventory entry, either an Item or an Equipment, and handles a tap on it. SetModel
 * fills the icon and localized text and stores the entry; whichever of model or _model is set then
 * chooses the item or equipment path in every handler. OnClickUse opens the dialog of the parent
 * GameMenuScrollView, or of the scene's TitleMenuScrollView when there is no such parent. It
 * registers OnDialogClicked or OnDeleteClicked as the callback, and the callback acts on the Hero
 * found in the scene, then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HeroItemCell : MonoBehaviour {

  /// <summary>
  /// Shared by every cell and filled by the first Awake, so SetModel depends on at least one cell
  /// having woken first.
  /// </summary>
  private static SpriteManager sm;
  public Image icon;
  public Text name;
  public Text description;
  /// <summary>
  /// The handlers test model == null to choose the Equipment path (_model) over the Item path, so
  /// the SetModel overload that was called decides the behaviour.
  /// </summary>
  private Item model;
  private Equipment _model;

  // Use this for initialization
  void Awake() {
    if (sm == null) {
      sm = FindObjectOfType<SpriteManager>();
    }
  }

  void Start () {
	  
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public void SetModel(Item model) {
    this.model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    // A Japanese system language selects the _j strings and every other language the _u strings;
    // the same rule repeats wherever names and descriptions are shown.
    name.text = Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
  }

  public void SetModel(Equipment model) {
    _model = model;
    icon.sprite = sm.GetSprite(model.sprite_name);
    // An equipped piece gets an "E : " prefix. Otherwise the text is reset to null, and appending
    // the name to null yields just the name, e.g. "Sword" rather than "E : Sword".
    if (model.e) {
      name.text = "E : ";
    } else {
      name.text = null;
    }
    name.text += Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u;
    description.text = Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u;
  }

  /// <summary>
  /// With no GameMenuScrollView above this cell, it is treated as a title-menu cell. There the
  /// dialog offers only Delete and Cancel, the centre button is hidden, and OnDeleteClicked handles
  /// the answer.
  /// </summary>
  public void OnClickUse() {
    var scroll = GetComponentInParent<GameMenuScrollView>();
    if (scroll == null) {
      var _scroll = FindObjectOfType<TitleMenuScrollView>();
      if (model == null) {
        _scroll.dialog.SetText(Application.systemLanguage == SystemLanguage.Japanese ? _model.name_j : _model.name_u, Application.systemLanguage == SystemLanguage.Japanese ? _model.desc_j : _model.desc_u);
      } else {
        _scroll.dialog.SetText(Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u, Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u);
      }
      _scroll.dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.DELETE));
      _scroll.dialog.SetDialogButtonC(false, TextManager.GetButtonText(TextManager.Button.USE));
      _scroll.dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.CANCEL));
      Dialog.OnClicked onClick = new Dialog.OnClicked(OnDeleteClicked);
      _scroll.dialog.ShowDialog(onClick);
      SoundManager.PlaySE(SoundManager.SE.BUTTON);
      return;
    }

    // In the game menu an equipment piece shows a stat list instead of its description, one line
    // per non-zero stat; attack 5 and speed -1 give "<Attack label> : 5\n<Speed label> : -1\n".
    if (model == null) {
      var stats = string.Empty;
      if (_model.attack != 0) { stats += string.Format("{0} : {1}\n", TextManager.GetStatus(TextManager.Status.Attack), _model.attack); }
      if (_model.defense != 0) { stats += string.Format("{0} : {1}\n", TextManager.GetStatus(TextManager.Status.Defense), _model.defense); }
      if (_model.speed != 0) { stats += string.Format("{0} : {1}\n", TextManager.GetStatus(TextManager.Status.Speed), _model.speed); }
      if (_model.m_attack != 0) { stats += string.Format("{0} : {1}\n", TextManager.GetStatus(TextManager.Status.M_Attack), _model.m_attack); }
      if (_model.m_defense != 0) { stats += string.Format("{0} : {1}\n", TextManager.GetStatus(TextManager.Status.M_Defense), _model.m_defense); }
      if (_model.shield != 0) { stats += string.Format("{0} : {1}\n", TextManager.GetStatus(TextManager.Status.Shield), _model.shield); }

      scroll.dialog.SetText(Application.systemLanguage == SystemLanguage.Japanese ? _model.name_j : _model.name_u, stats);

      // The left button toggles between Have Off for an equipped piece and Have On otherwise;
      // OnDialogClicked reads the same e flag to decide which way to go.
      if (_model.e) {
        scroll.dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.HAVE_OFF));
      } else {
        scroll.dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.HAVE_ON));
      }
      scroll.dialog.SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.CANCEL));
      scroll.dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.DELETE));
    } else {
      scroll.dialog.SetText(Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u, Application.systemLanguage == SystemLanguage.Japanese ? model.desc_j : model.desc_u);
      scroll.dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.USE));
      scroll.dialog.SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.CANCEL));
      scroll.dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.DELETE));
    }
    // Both game-menu layouts put the main action on L, Cancel on C and Delete on R, which is the
    // mapping OnDialogClicked relies on.
    Dialog.OnClicked onDialogClicked = new Dialog.OnClicked(OnDialogClicked);
    scroll.dialog.ShowDialog(onDialogClicked);
  }

  /// <summary>
  /// Callback for the title-menu dialog. Only L (Delete) removes the entry and rebuilds the list
  /// with ShowItems(true); any other result just plays the cancel sound, and the dialog closes in
  /// both cases.
  /// </summary>
  public void OnDeleteClicked(Dialog.ClickResult result) {
    TitleMenuScrollView scroll = FindObjectOfType<TitleMenuScrollView>();
    if (result == Dialog.ClickResult.L_Clicked) {
      var hero = FindObjectOfType<Hero>();
      if (model == null) {
        hero.DeleteEquipment(_model);
      } else {
        hero.DeleteItem(model);
      }
      scroll.ShowItems(true);
      SoundManager.PlaySE(SoundManager.SE.DELETE_ITEM);
    } else {
      SoundManager.PlaySE(SoundManager.SE.CANCEL_ITEM);
    }
    scroll.dialog.CloseDialog();
  }

  /// <summary>
  /// Callback for the game-menu dialog: L applies the entry, C cancels and R deletes. Every branch
  /// ends at the shared CloseDialog, except item id 1, which closes the dialog itself and returns
  /// early.
  /// </summary>
  public void OnDialogClicked(Dialog.ClickResult result) {
    GameMenuScrollView scroll = GetComponentInParent<GameMenuScrollView>();
    Hero hero = FindObjectOfType<Hero>();
    if (result == Dialog.ClickResult.L_Clicked) {
      // Equipment has no equality operator, so the loops below compare by reference and _model
      // must be the same instance the hero holds.
      var equipments = hero.GetEquipment();
      if (model == null) {
        // Unequip: clears the flag on the first list entry that is this very object and stops.
        if (_model.e) {
          foreach (var e in equipments) {
            if (e == _model) {
              e.e = false;
              break;
            }
          }
        } else {
          // Equip: marks this piece, calls E_Item and clears e on every other piece with the same
          // item_type, so at most one piece per type stays equipped. The continue keeps the
          // selected piece from being cleared by the type check that follows.
          foreach (var e in equipments) {
            if (e == _model) {
              e.e = true;
              hero.E_Item();
              continue;
            }
            if (e.item_type == _model.item_type) {
              e.e = false;
            }
          }
        }
        // Equipping or unequipping does not remove the piece; it only calls UseItem and closes the
        // menu.
        SoundManager.PlaySE(SoundManager.SE.USE_ITEM);
        hero.UseItem();
        scroll.Close();
      } else {
        // Items branch on item_type (2, 1, 3, 0) and then on item_id. After the effect the item is
        // deleted from the hero and the menu closed, except for id 1.
        var id = model.item_id;
        if (model.item_type == 2) {
          if (id == 3) {
            hero.AddHp(999);
          } else if (id == 4) {
            var items = hero.GetItems();
            // Integer Random.Range excludes its upper bound, so this picks an index from 0 to
            // Count-1; that entry is replaced by item 48 from GameData.
            var index = Random.Range(0, items.Count);
            hero.DeleteItem(items[index]);
            var gameData = FindObjectOfType<GameData>();
            hero.AddItem(gameData.GetItem(48));
          } else if (id == 5) {
            hero.Destruct(Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u);
          } else if (id == 17) {
            hero.DeleteItem(model);
            GameManager gameManager = FindObjectOfType<GameManager>();
            gameManager.Reset();
          } else if (id == 18) {
            // These are the eight neighbouring cells, with Point.Y applied to the z axis. For a
            // target at (3, 0, 5) the cells checked are (3,4), (3,6), (2,5), (4,5), (4,4), (2,6),
            // (2,4) and (4,6).
            Point[] offsets = new Point[] { new Point(0, -1), new Point(0, 1), new Point(-1, 0), new Point(1, 0), new Point(1, -1), new Point(-1, 1), new Point(-1, -1), new Point(1, 1) };
            // The position is rounded to whole grid cells before the offsets are added.
            Vector3 targetPosition = hero.GetMoveTarget();
            GameManager gameManager = FindObjectOfType<GameManager>();
            foreach (var p in offsets) {
              Monster monster = gameManager.GetMonster((int)(Mathf.Round(targetPosition.x) + p.X), (int)(Mathf.Round(targetPosition.z) + p.Y));
              if (monster != null) { monster.ToStop(); }
            }
          } else if (id == 19) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            gameManager.CollectItemsToHero();
          } else if (id == 20) {
            Monster[] monsters = FindObjectsOfType<Monster>();
            foreach (var monster in monsters) {
              if (monster != null) {
                // Each monster takes hero attack times a float from 0.75 to 1.0, truncated by the
                // int cast; attack 40 at 0.9 gives 36.
                monster.Damage(0f, 0, (int)(hero.GetHeroAttack() * Random.Range(0.75f, 1.0f)));
              }
            }
          } else if (id == 21) {
            Monster[] monsters = FindObjectsOfType<Monster>();
            foreach (var monster in monsters) {
              if (monster != null) {
                // Same as id 20 but with a factor from 1.0 to 1.5; attack 40 at 1.25 gives 50.
                monster.Damage(0f, 0, (int)(hero.GetHeroAttack() * Random.Range(1f, 1.5f)));
              }
            }
          } else if (id == 23) {
            var pieces = hero.GetEquipment();
            foreach (var piece in pieces) {
              // Random.Range(0, 2) yields 0 or 1, so each non-zero stat of every piece the hero
              // holds gains 0 or 1, and stats at 0 stay 0.
              if (piece.attack != 0) { piece.attack += Random.Range(0, 2); }
              if (piece.defense != 0) { piece.defense += Random.Range(0, 2); }
              if (piece.speed != 0) { piece.speed += Random.Range(0, 2); }
              if (piece.shield != 0) { piece.shield += Random.Range(0, 2); }
              if (piece.m_attack != 0) { piece.m_attack += Random.Range(0, 2); }
              if (piece.m_defense != 0) { piece.m_defense += Random.Range(0, 2); }
            }
          } else if (id == 24) {
            var items = hero.GetItems();
            var index = Random.Range(0, items.Count);
            hero.DeleteItem(items[index]);
            var gameData = FindObjectOfType<GameData>();
            hero.AddItem(gameData.GetItem(50));
          } else if (id == 25) {
            hero.OurLady();
          } else if (id == 26) {
            // One chance in four (0 out of 0 to 3) gives the full restore. Otherwise the hero gets
            // 1 or 2 HP, since the upper bound 3 is excluded.
            if (Random.Range(0, 4) == 0) {
              GameManager gameManager = FindObjectOfType<GameManager>();
              gameManager.gameUI.toast.ShowText(TextManager.Kando());
              hero.AddHp(999);
              hero.AddMp(999);
              hero.Detoxification();
              hero.CurePanic();
            } else {
              hero.AddHp(Random.Range(1, 3));
            }
          } else if (id == 27) {
            Monster[] monsters = FindObjectsOfType<Monster>();
            foreach (var monster in monsters) {
              if (monster != null) {
                // Each monster's base attack grows by half its current attack under integer
                // division, e.g. 15 adds 7.
                monster.AddBaseAttack(monster.GetAttack() / 2);
              }
            }
          }
          // Reached for every type-2 id, including ids with no branch above, so those still call
          // UseItem and play the sound.
          hero.UseItem();
          SoundManager.PlaySE(SoundManager.SE.GET_SCROLL);
        } else if (model.item_type == 1) {
          if (id == 11) {
            Monster[] monsters = FindObjectsOfType<Monster>();
            // The range runs one slot past the last monster. With 3 monsters, index 0 to 2 deals
            // 99999 to that monster and index 3 calls hero.Damage instead, a 1 in 4 chance.
            var index = Random.Range(0, monsters.Length + 1);
            if (index == monsters.Length) {
              hero.Damage(0f, 9999, 9999, 0, Application.systemLanguage == SystemLanguage.Japanese ? model.name_j : model.name_u);
            } else if (monsters[index] != null) {
              monsters[index].Damage(0f, 0, 99999);
            }
            hero.UseItem();
          } else if (id == 12) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            Vector3 position = hero.GetMoveTarget();
            Vector3 forward = hero.transform.forward;
            // The cell ahead is the rounded move target plus the rounded facing vector. A diagonal
            // facing of (0.71, 0, 0.71) rounds to (1, 0, 1), so diagonal neighbours are reached
            // too.
            var monster = gameManager.GetMonster((int)(Mathf.Round(position.x) + Mathf.Round(forward.x)), (int)(Mathf.Round(position.z) + Mathf.Round(forward.z)));
            if (monster == null) {
              gameManager.gameUI.toast.ShowText(TextManager.NoEffect());
            } else {
              // The monster is passed -(hp - 1), e.g. -29 at 30 HP, which leaves 1 HP when added.
              // The hero is passed minus half its HP rounded down, e.g. -7 at 15 HP.
              monster.AddHp(-(monster.GetHp() - 1));
              hero.AddHp(-(hero.GetHp() / 2));
            }
            hero.UseItem();
          } else if (id == 13) {
            GameData gameData = FindObjectOfType<GameData>();
            // Picks a magic id from 9 to 12 and casts every list entry with that id; the false
            // argument differs from the true passed when casting from the skill list.
            var magicId = Random.Range(9, 13);
            foreach (var m in gameData.GetMagicList()) {
              if (m.magic_id == magicId) {
                hero.UseMagic(false, m);
              }
            }
          } else if (id == 14) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            Vector3 position = hero.GetMoveTarget();
            var monster = gameManager.GetMonster((int)(Mathf.Round(position.x) + Mathf.Round(hero.transform.forward.x)), (int)(Mathf.Round(position.z) + Mathf.Round(hero.transform.forward.z)));
            if (monster != null && monster.ToPanic()) {
              monster.ToPanic();
            } else {
              gameManager.gameUI.toast.ShowText(TextManager.NoEffect());
            }
            hero.UseItem();
          } else if (id == 15) {
            GameData gameData = FindObjectOfType<GameData>();
            // Same as id 13, but with magic ids 1 to 4.
            var magicId = Random.Range(1, 5);
            foreach (var m in gameData.GetMagicList()) {
              if (m.magic_id == magicId) {
                hero.UseMagic(false, m);
              }
            }
          } else if (id == 16) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            Vector3 position = hero.GetMoveTarget();
            var monster = gameManager.GetMonster((int)(Mathf.Round(position.x) + Mathf.Round(hero.transform.forward.x)), (int)(Mathf.Round(position.z) + Mathf.Round(hero.transform.forward.z)));
            if (monster != null && monster.ToSleep()) {
              monster.ToSleep();
            } else {
              gameManager.gameUI.toast.ShowText(TextManager.NoEffect());
            }
            hero.UseItem();
          }
          SoundManager.PlaySE(SoundManager.SE.USE_TUSE);
        } else if (model.item_type == 3) {
          if (id == 30) {
            hero.AddMp(50);
          } else if (id == 31) {
            hero.AddMp(200);
          } else if (id == 32) {
            hero.AddMp(999);
          } else if (id == 33) {
            hero.AddHp(50);
          } else if (id == 34) {
            hero.AddHp(200);
          } else if (id == 35) {
            hero.AddHp(999);
          } else if (id == 36) {
            hero.AddMp(999);
            hero.AddHp(999);
          } else if (id == 37) {
            hero.CurePanic();
          } else if (id == 38) {
            hero.AttackUp();
          } else if (id == 39) {
            hero.DefenseUp();
          } else if (id == 40) {
            hero.UseLegalDrag();
          } else if (id == 41) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            hero.AddHp(Random.Range(0, 2));
            SaveData saveData = FindObjectOfType<SaveData>();
            // The flag is cleared and the fog visibility set only when the dungeon is flagged
            // black; otherwise just the second message is shown.
            if (saveData.IsBlackDungeon()) {
              saveData.SetBlackDungeon(false);
              var volumetricFog = hero.GetComponentInChildren<VolumetricFog>();
              volumetricFog.Visibility = 6.5f;
              gameManager.gameUI.toast.ShowText(TextManager.RicopinMessage());
            } else {
              gameManager.gameUI.toast.ShowText(TextManager.RicopinMessage2());
            }
          }
          SoundManager.PlaySE(SoundManager.SE.USE_ITEM);
          hero.UseItem();
        } else if (model.item_type == 0) {
          // Id 1 cannot be used. It returns before UseItem and deletion, so the item stays, and it
          // closes the menu and dialog itself because the shared CloseDialog at the end is
          // skipped.
          if (id == 1) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            gameManager.gameUI.toast.ShowText(TextManager.CanNotUse());
            scroll.Close();
            scroll.dialog.CloseDialog();
            return;
          } else if (id == 2) {
            hero.EatPredecarBean();
          } else if (id == 42) {
            hero.AddBaseSpeed(1);
          } else if (id == 43) {
            hero.AddBaseAttack(1);
          } else if (id == 48) {
            hero.Detoxification();
          } else if (id == 50) {
            hero.AddHp(25);
          }
          SoundManager.PlaySE(SoundManager.SE.USE_ITEM);
          hero.UseItem();
        }
        if (model == null) {
          hero.DeleteEquipment(_model);
        } else {
          hero.DeleteItem(model);
        }
        scroll.Close();
      }
    } else if (result == Dialog.ClickResult.C_Clicked) {
      SoundManager.PlaySE(SoundManager.SE.CANCEL_ITEM);
    } else if (result == Dialog.ClickResult.R_Clicked) {
      // Delete discards the entry without applying it, still calls UseItem and closes the menu;
      // for equipment this runs whether or not the piece is equipped.
      SoundManager.PlaySE(SoundManager.SE.DELETE_ITEM);
      if (model == null) {
        hero.DeleteEquipment(_model);
      } else {
        hero.DeleteItem(model);
      }
      hero.UseItem();
      scroll.Close();
    }
    scroll.dialog.CloseDialog();
  }
}
