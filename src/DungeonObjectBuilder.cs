/*
 * Places a dungeon floor's hero, monsters, treasure boxes and items as child objects of this
 * component. There are two paths. The BuildHero, BuildMonster, BuildItem and BuildTreasure methods
 * re-create objects from status dictionaries, each giving a type code, a position and further
 * settings. Build instead generates a new floor from a cell grid. It first rolls floor-wide boost
 * flags, then fills the objects grid with type codes in a fixed order: hero, monsters, boxes,
 * items and, on floor 100, the end book. Finally it instantiates one prefab for each non-empty
 * cell. The integer constants are the shared type codes used in status rows and in the objects
 * grid.
 */
using UnityEngine;

/// <summary>
/// Every instance created here, by either path, is re-parented under this component's transform, so
/// the whole floor sits below one object.
/// </summary>
public class DungeonObjectBuilder : MonoBehaviour {

	/// <summary>
	/// 敵クラス
	/// </summary>
	public const int Hero = 1;			// 主人公
	/// <summary>
	/// Monster codes run without gaps from 10 to 24. Both BuildMonster and Build's output loop map
	/// each of these codes to one prefab field.
	/// </summary>
	public const int MicroDemon = 10;	// ミニデーモン
	public const int MicroDragon = 11;	// ミニドラゴン
	public const int MicroGhost = 12;	// ミニゴースト
	public const int MicroMummy = 13;	// ミニミイラ
	public const int MicroOrc = 14;		// ミニオーク
	public const int MicroSkeleton = 15;// ミニスケルトン
	public const int MicroWerewolf = 16;// ミニヒューマンウルフ
	public const int MicroZombie = 17;	// ミニゾンビ
	public const int Commoner = 18;		// コモナー
	public const int Fatty = 19;		// ファティ
	public const int King = 20;			// キング
	public const int Murderer = 21;		// マーダラー
	public const int Snapper = 22;		// スナッパー
	public const int Witch = 23;		// ウィッチ
	public const int Baby = 24;			// ベイビー

	/// <summary>
	/// アイテムクラス
	/// </summary>
	public const int TreasureBox_0 = 50;	// 宝箱(空)
	public const int TreasureBox_S = 51;	// 宝箱(小)
	public const int TreasureBox_M = 52;	// 宝箱(中)
	public const int TreasureBox_L = 53;	// 宝箱(大)
	public const int Coin_S = 54;			// コイン(小)
	public const int Coin_M = 55;			// コイン(中)
	public const int Coin_L = 56;			// コイン(大)
	public const int Mg_Potion_S = 57;		// 魔法のポーション(小)
	public const int Mg_Potion_M = 58;		// 魔法のポーション(中)
	public const int Mg_Potion_L = 59;		// 魔法のポーション(大)
	public const int Fg_Potion_S = 60;		// フェイタルポーション(小)
	public const int Fg_Potion_M = 61;		// フェイタルポーション(中)
	public const int Fg_Potion_L = 62;		// フェイタルポーション(大)
	public const int Scroll = 63;			// 巻物
	public const int Book = 64;				// 本
	public const int Gem = 65;				// 宝石

    /// <summary>
    /// おまけ項目
    /// </summary>
    public const int End_BOOK = 100; // 賢者の本

	/// <summary>
	/// フロア毎にオブジェクトを生成
	/// </summary>
	private bool item_land;
	private bool box_land;
	private bool coin_land;
	private bool monster_land;
	/// <summary>
	/// Grid of type codes indexed [x, y], the same size as the field. Each Build call creates a new
	/// one, so every cell starts at 0. A later Add step overwrites any earlier code in the same
	/// cell, except the hero's cell, which every later step skips.
	/// </summary>
	int[,] objects;

	/// <summary>
	/// Prefab references. Each type code maps to exactly one of these fields in both the status
	/// path and the generation path, so a new type needs a field here plus branches in both.
	/// </summary>
	public Hero heroPrefab;
	public Monster microDemonPrefab;
	public Monster microDragonPrefab;
	public Monster microGhostPrefab;
	public Monster microMummyPrefab;
	public Monster microOrcPrefab;
	public Monster microSkeletonPrefab;
	public Monster microWerewolfPrefab;
	public Monster microZombiePrefab;
	public Monster commonerPrefab;
	public Monster fattyPrefab;
	public Monster kingPrefab;
	public Monster murdererPrefab;
	public Monster snapperPrefab;
	public Monster WitchPrefab;
	public Monster babyPrefab;

	public TreasureBox treasureBox_0_Prefab;
	public TreasureBox treasureBox_S_Prefab;
	public TreasureBox treasureBox_M_Prefab;
	public TreasureBox treasureBox_L_Prefab;
	public ItemObject coin_S_Prefab;
	public ItemObject coin_M_Prefab;
	public ItemObject coin_L_Prefab;
	public ItemObject mg_S_Prefab;
	public ItemObject mg_M_Prefab;
	public ItemObject mg_L_Prefab;
	public ItemObject fg_S_Prefab;
	public ItemObject fg_M_Prefab;
	public ItemObject fg_L_Prefab;
	public ItemObject scrollPrefab;
	public ItemObject bookPrefab;
	public ItemObject gemPrefab;
	public ItemObject endBookPrefab;

	/// <summary>
	/// Build stores its grid arguments here; the placement helpers take them as parameters instead.
	/// </summary>
	private int[,] _field;
	private int _field_width;
	private int _field_height;

	/// <summary>
	/// Replaced by the floor number passed to each Build call.
	/// </summary>
	private int floor = 1;

	// 生成位置 with ステータス
	public void BuildHero(System.Collections.IDictionary status) {
		// 読み込み
		Status heroStatus = new Status ();
		heroStatus.SetDictionary (status);

		// キャラ生成
		Hero instance = Instantiate (heroPrefab, heroStatus.GetVector3(), this.transform.rotation);
		// Parenting happens after Instantiate. The rotation given to Instantiate is then replaced
		// by the saved yaw around the Y axis only.
		instance.transform.parent = this.transform;
		instance.transform.rotation = Quaternion.Euler(0, heroStatus.rotate, 0);
	}

	/// <summary>
	/// Re-creates monsters from a list of status rows. A null list does nothing. Each element is
	/// cast to IDictionary by the foreach, so other element types throw InvalidCastException. A row
	/// whose type matches none of the branches leaves instance null and is skipped.
	/// </summary>
	public void BuildMonster(System.Collections.IList _status) {
		if (_status == null) return;

		foreach (System.Collections.IDictionary row in _status) {
			Status monsterStatus = new Status ();
			monsterStatus.SetDictionary (row);

			Monster instance = null;
			// The codes are distinct, so the order of these tests does not change which prefab a
			// row gets.
			if (monsterStatus.type == DungeonObjectBuilder.MicroDragon) {
				instance = Instantiate (microDragonPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroGhost) {
				instance = Instantiate(microGhostPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroMummy) {
				instance = Instantiate(microMummyPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroOrc) {
				instance = Instantiate(microOrcPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroSkeleton) {
				instance = Instantiate(microSkeletonPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroWerewolf) {
				instance = Instantiate(microWerewolfPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroZombie) {
				instance = Instantiate(microZombiePrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.Commoner) {
				instance = Instantiate(commonerPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.Fatty) {
				instance = Instantiate(fattyPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.King) {
				instance = Instantiate(kingPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.Murderer) {
				instance = Instantiate(murdererPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.Snapper) {
				instance = Instantiate(snapperPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.Witch) {
				instance = Instantiate(WitchPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.MicroDemon) {
				instance = Instantiate(microDemonPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			} else if (monsterStatus.type == DungeonObjectBuilder.Baby) {
				instance = Instantiate(babyPrefab, monsterStatus.GetVector3(), this.transform.rotation);
			}

			// Parent, yaw and Init run only for a created instance. Init receives the whole Status
			// from the row, whereas monsters generated by Build are set up through InitMonster
			// instead.
			if (instance != null) {
				instance.transform.parent = this.transform;
				instance.transform.rotation = Quaternion.Euler(0, monsterStatus.rotate, 0);
				instance.Init(monsterStatus);
			}
		}
	}

	/// <summary>
	/// Re-creates loose items from status rows, matching on ItemStatus.itemType. Rows must carry a
	/// coin, potion, scroll, book, gem or end-book code; box codes belong in BuildTreasure's list.
	/// </summary>
	public void BuildItem(System.Collections.IList _status) {
		if (_status == null) return;

		foreach (System.Collections.IDictionary row in _status) {
			ItemStatus itemStatus = new ItemStatus ();
			itemStatus.SetDictionary (row);

			ItemObject instance = null;
			if (itemStatus.itemType == DungeonObjectBuilder.Coin_S) {
				instance = Instantiate (coin_S_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Coin_M) {
				instance = Instantiate (coin_M_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Coin_L) {
				instance = Instantiate (coin_L_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Fg_Potion_S) {
				instance = Instantiate (fg_S_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Fg_Potion_M) {
				instance = Instantiate (fg_M_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Fg_Potion_L) {
				instance = Instantiate (fg_L_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Mg_Potion_S) {
				instance = Instantiate (mg_S_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Mg_Potion_M) {
				instance = Instantiate (mg_M_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Mg_Potion_L) {
				instance = Instantiate (mg_L_Prefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Scroll) {
				instance = Instantiate (scrollPrefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Book) {
				instance = Instantiate (bookPrefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.Gem) {
				instance = Instantiate (gemPrefab, itemStatus.GetVector3(), this.transform.rotation);
			} else if (itemStatus.itemType == DungeonObjectBuilder.End_BOOK) {
				instance = Instantiate (endBookPrefab, itemStatus.GetVector3(), this.transform.rotation);
			}

			// Unlike monsters and boxes, items get no saved yaw. They keep this transform's
			// rotation, which was passed to Instantiate.
			instance.transform.parent = this.transform;
			// SetStatus hands the whole row's ItemStatus to the instance after it is parented.
			instance.SetStatus (itemStatus);
		}
	}

	/// <summary>
	/// Re-creates treasure boxes from status rows, expecting type codes 50 to 53. The saved yaw
	/// replaces the rotation given to Instantiate, then the row's TreasureStatus is handed to the
	/// box.
	/// </summary>
	public void BuildTreasure(System.Collections.IList _status) {
		if (_status == null) return;

		foreach (System.Collections.IDictionary row in _status) {
			TreasureStatus status = new TreasureStatus ();
			status.SetDictionary (row);

			TreasureBox instance = null;
			if (status.type == DungeonObjectBuilder.TreasureBox_0) {
				instance = Instantiate (treasureBox_0_Prefab, status.GetVector3(), this.transform.rotation);
			} else if (status.type == DungeonObjectBuilder.TreasureBox_S) {
				instance = Instantiate (treasureBox_S_Prefab, status.GetVector3(), this.transform.rotation);
			} else if (status.type == DungeonObjectBuilder.TreasureBox_M) {
				instance = Instantiate (treasureBox_M_Prefab, status.GetVector3(), this.transform.rotation);
			} else if (status.type == DungeonObjectBuilder.TreasureBox_L) {
				instance = Instantiate (treasureBox_L_Prefab, status.GetVector3(), this.transform.rotation);
			}
			instance.transform.parent = this.transform;
			instance.transform.rotation = Quaternion.Euler (0, status.rotate, 0);
			instance.SetStatus(status);
		}
	}

	// 生成位置 no ステータス
	public void Build(int floor, int[,] field, int field_width, int field_height) {
		// Random.Range with ints excludes the upper bound, so this roll gives 0 to 999, and values
		// below 50 give a 5% chance of a boost. The boost then goes to coins, items or boxes with
		// one third each. For example, on floor 12 a first roll of 30 passes, and a second roll of
		// 2 sets box_land.
		if (floor > 10) {
			// アイテム落ちてる確率変化
			if (Random.Range(0, 1000) < 50) {
				int rand = Random.Range (0, 3);
				if (rand == 0) {
					coin_land = true;
				} else if (rand == 1) {
					item_land = true;
				} else {
					box_land = true;
                }
			}
			// モンスター多くなる確率変化
			if (Random.Range(0, 1000) < 80) {
				monster_land = true;
			}
		}

		// Floor 100 is above 10, so the roll above may have set monster_land. It is cleared here
		// so the final floor always uses the normal 1 in 128 spawn chance.
		if (floor == DungeonObjectBuilder.End_BOOK) {
			monster_land = false;
        }

		this.floor = floor;
		this._field = field;
		this._field_width = field_width;
		this._field_height = field_height;

		// Fresh grid, so codes from a previous floor never carry over into this one.
		objects = new int[field_width, field_height];

		// Order matters. The hero goes first so the later steps can avoid its cell. Boxes and
		// items come after monsters, so they can replace a monster code in the same cell. The end
		// book comes last and can replace anything but the hero.
		AddHero (field, field_width, field_height);
		AddEnemys (floor, field, field_width, field_height);
		AddTreasureBox (floor, field, field_width, field_height);
		AddItem (floor, field, field_width, field_height);

		if (floor == DungeonObjectBuilder.End_BOOK) {
			AddEndBook(field, field_width, field_height);
        }

		// 主人公
		for (var x = 0; x < field_width; x++) {
			for (var y = 0; y < field_height; y++) {
				if (objects[x,y] == DungeonObjectBuilder.Hero) {
					// A generated hero gets no status and no yaw; it keeps this transform's
					// rotation.
					Hero heroInstance = Instantiate (heroPrefab, new Vector3(x, 0, y), this.transform.rotation);
					heroInstance.transform.parent = this.transform;
					break;
				}
			}
		}
		// 出力
		for (var x = 0; x < field_width; x++) {
			for (var y = 0; y < field_height; y++) {
				// 敵
				if (objects[x,y] == DungeonObjectBuilder.MicroDragon) {
					Monster instance = Instantiate (microDragonPrefab, new Vector3(x, 0, y), this.transform.rotation);
					// Generated monsters receive the floor number and the whole grid through
					// InitMonster, rather than a Status as in BuildMonster.
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroGhost) {
					Monster instance = Instantiate (microGhostPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroMummy) {
					Monster instance = Instantiate (microMummyPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroOrc) {
					Monster instance = Instantiate (microOrcPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroSkeleton) {
					Monster instance = Instantiate (microSkeletonPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroWerewolf) {
					Monster instance = Instantiate (microWerewolfPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Witch) {
					Monster instance = Instantiate (WitchPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroZombie) {
					Monster instance = Instantiate (microZombiePrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Commoner) {
					Monster instance = Instantiate (commonerPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Fatty) {
					Monster instance = Instantiate (fattyPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.King) {
					Monster instance = Instantiate (kingPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Murderer) {
					Monster instance = Instantiate (murdererPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Snapper) {
					Monster instance = Instantiate (snapperPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.MicroDemon) {
					Monster instance = Instantiate (microDemonPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Baby) {
					Monster instance = Instantiate (babyPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.InitMonster (floor, field, field_width, field_height);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.TreasureBox_0) {
					// 宝箱
					TreasureBox instance = Instantiate (treasureBox_0_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					// Random.Range(0, 2) returns 0 or 1, so each generated box faces 90 or 180
					// degrees with equal odds. The same rule is used for all four box sizes below.
					instance.transform.rotation = Quaternion.Euler (new Vector3(0, (Random.Range(0, 2) == 0)? 90 : 180, 0));
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.TreasureBox_S) {
					// 宝箱
					TreasureBox instance = Instantiate (treasureBox_S_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.rotation = Quaternion.Euler (new Vector3(0, (Random.Range(0, 2) == 0)? 90 : 180, 0));
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.TreasureBox_M) {
					// 宝箱
					TreasureBox instance = Instantiate (treasureBox_M_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.rotation = Quaternion.Euler (new Vector3(0, (Random.Range(0, 2) == 0)? 90 : 180, 0));
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.TreasureBox_L) {
					// 宝箱
					TreasureBox instance = Instantiate (treasureBox_L_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.rotation = Quaternion.Euler (new Vector3(0, (Random.Range(0, 2) == 0)? 90 : 180, 0));
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Coin_S) {
					// コイン
					ItemObject instance = Instantiate (coin_S_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Coin_M) {
					// コイン
					ItemObject instance = Instantiate (coin_M_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Coin_L) {
					// コイン
					ItemObject instance = Instantiate (coin_L_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Fg_Potion_S) {
					// アイテム
					ItemObject instance = Instantiate (fg_S_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Fg_Potion_M) {
					// アイテム
					ItemObject instance = Instantiate (fg_M_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Fg_Potion_L) {
					// アイテム
					ItemObject instance = Instantiate (fg_L_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Mg_Potion_S) {
					// アイテム
					ItemObject instance = Instantiate (mg_S_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Mg_Potion_M) {
					// アイテム
					ItemObject instance = Instantiate (mg_M_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Mg_Potion_L) {
					// アイテム
					ItemObject instance = Instantiate (mg_L_Prefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Scroll) {
					// アイテム
					ItemObject instance = Instantiate (scrollPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Book) {
					// アイテム
					ItemObject instance = Instantiate (bookPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.Gem) {
					// アイテム
					ItemObject instance = Instantiate (gemPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				} else if (objects[x,y] == DungeonObjectBuilder.End_BOOK) {
					// アイテム
					ItemObject instance = Instantiate (endBookPrefab, new Vector3(x, 0, y), this.transform.rotation);
					instance.transform.parent = this.transform;
				}
			}
		}
	}

	/// <summary>
	/// Picks the hero's cell. It scans floor cells in x-then-y order, and each one has a 1 in 128
	/// chance of being chosen. Full passes repeat until a cell wins. The loop has no exit other
	/// than that return, so the field must contain at least one DungeonField cell.
	/// </summary>
	void AddHero(int[,] field, int field_width, int field_height) {
		while (true)
		for (var x = 0; x < field_width; x++) {
			for (var y = 0; y < field_height; y++) {
				if (field [x, y] == DungeonBuilder.DungeonField) {
					int rand = Random.Range (0, 128);
					if (rand == 0) {
						objects [x, y] = DungeonObjectBuilder.Hero;
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// Works like AddHero's scan, with the same 1 in 128 chance for each DungeonField cell, but it
	/// skips the hero's cell. Because it runs last, it can replace a monster, box or item code. It
	/// repeats full passes until one cell wins, so it needs a DungeonField cell other than the
	/// hero's.
	/// </summary>
	void AddEndBook(int[,] field, int field_width, int field_height) {
		while (true)
			for (var x = 0; x < field_width; x++) {
				for (var y = 0; y < field_height; y++) {
					if (field [x, y] == DungeonBuilder.DungeonField && objects [x, y] != DungeonObjectBuilder.Hero) {
						int rand = Random.Range (0, 128);
						if (rand == 0) {
							objects [x, y] = DungeonObjectBuilder.End_BOOK;
							return;
						}
					}
				}
			}
	}

	/// <summary>
	/// Makes four full passes. In each pass, every DungeonField cell other than the hero's is hit
	/// with a 1 in 128 chance, or 1 in 64 when monster_land is set. Each hit increments monster_sum
	/// before the cap test, so once the total passes the floor band's cap, further hits are
	/// dropped. A cell hit again in a later pass gets a new code and counts again.
	/// </summary>
	void AddEnemys(int floor, int[,] field, int field_width, int field_height) {
		// The base for every floor band's cap: 15, or 5 * 6 = 30 when the monster boost is active.
		int monster_num = 15;
		if (monster_land) {
			monster_num = 5 * 6;
        }

		int monster_sum = 0;
		// 通常の床を繰り返し調べ敵を配置
		for (int repeat = 0; repeat < 4; repeat++)
			for (var x = 0; x < field_width; x++) {
				for (var y = 0; y < field_height; y++) {
					if (field [x, y] == DungeonBuilder.DungeonField && objects[x,y] != DungeonObjectBuilder.Hero) {
						int rand = Random.Range (0, monster_land? 64 : 128);
						if (rand == 0) {
							monster_sum++;

							// Floors 1 to 3 cap the count at monster_num - 6, which is 9 normally.
							// Worked trace: the 10th hit makes monster_sum 10, and 10 > 9 skips
							// it. Each floor in a band uses the same test, so the three checks act
							// as one.
							if(floor <= 3) {
								if (floor == 1 && monster_sum > monster_num - 6) {
									continue;
								}
								if (floor == 2 && monster_sum > monster_num - 6) {
									continue;
								}
								if (floor == 3 && monster_sum > monster_num - 6) {
									continue;
								}
								objects[x,y] = DungeonObjectBuilder.MicroDragon;
							} else if(floor <= 6) {
								if (floor == 4 && monster_sum > monster_num -6) {
									continue;
								}
								if (floor == 5 && monster_sum > monster_num -6) {
									continue;
								}
								if (floor == 6 && monster_sum > monster_num -6) {
									continue;
								}
								int r = Random.Range(0, 2);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroDragon;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroWerewolf;
								}
							} else if(floor <= 9) {
								if (floor == 7 && monster_sum > monster_num - 4) {
									continue;
								}
								if (floor == 8 && monster_sum > monster_num - 4) {
									continue;
								}
								if (floor == 9 && monster_sum > monster_num - 4) {
									continue;
								}
								int r = Random.Range(0, 3);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroDragon;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.MicroWerewolf;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroSkeleton;
								}
							} else if(floor <= 12) {
								if (floor == 10 && monster_sum > monster_num - 2) {
									continue;
								}
								if (floor == 11 && monster_sum > monster_num - 2) {
									continue;
								}
								if (floor == 12 && monster_sum > monster_num - 2) {
									continue;
								}
								int r = Random.Range(0, 4);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroDragon;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.MicroWerewolf;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroSkeleton;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroGhost;
								} 
							} else if(floor <= 15) {
								if (floor == 13 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 14 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 15 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroDragon;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.MicroWerewolf;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroSkeleton;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.MicroGhost;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroZombie;
								}
							} else if(floor <= 18) {
								if (floor == 16 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 17 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 18 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroMummy;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.MicroWerewolf;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroGhost;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.MicroZombie;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroSkeleton;
								} 
							} else if(floor <= 21) {
								if (floor == 19 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 20 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 21 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroOrc;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.MicroSkeleton;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroGhost;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.MicroZombie;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroMummy;
								}
							} else if(floor <= 24) {
								if (floor == 22 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 23 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 24 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroOrc;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.Witch;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroGhost;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.MicroZombie;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroMummy;
								}
							} else if(floor <= 27) {
								if (floor == 25 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 26 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 27 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroOrc;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.Witch;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroDemon;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.MicroZombie;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroMummy;
								}
							} else if(floor <= 30) {
								if (floor == 28 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 29 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 30 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroOrc;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.Witch;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroDemon;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.Snapper;
								} else {
									objects[x,y] = DungeonObjectBuilder.MicroMummy;
								}
							} else if(floor <= 33) {
								if (floor == 31 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 32 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 33 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.MicroOrc;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.Witch;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroDemon;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.Snapper;
								} else {
									objects[x,y] = DungeonObjectBuilder.Commoner;
								}
							} else if(floor <= 36) {
								if (floor == 34 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 35 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 36 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.Murderer;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.Witch;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroDemon;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.Snapper;
								} else {
									objects[x,y] = DungeonObjectBuilder.Commoner;
								}
							} else if(floor <= 39) {
								if (floor == 37 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 38 && monster_sum > monster_num) {
									continue;
								}
								if (floor == 39 && monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 5);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.Fatty;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.Murderer;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroDemon;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.Snapper;
								} else {
									objects[x,y] = DungeonObjectBuilder.Commoner;
								}
							} else if(floor == DungeonObjectBuilder.End_BOOK) {
								int r = Random.Range(0, 3);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.Fatty;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.King;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.Baby;
								}
							} else {
								if (monster_sum > monster_num) {
									continue;
								}
								int r = Random.Range(0, 6);
								if (r == 0) {
									objects[x,y] = DungeonObjectBuilder.Fatty;
								} else if (r == 1) {
									objects[x,y] = DungeonObjectBuilder.King;
								} else if (r == 2) {
									objects[x,y] = DungeonObjectBuilder.MicroDemon;
								} else if (r == 3) {
									objects[x,y] = DungeonObjectBuilder.Snapper;
								} else if (r == 4) {
									objects[x,y] = DungeonObjectBuilder.Murderer;
								} else {
									objects[x,y] = DungeonObjectBuilder.Commoner;
								}
							}
						}
					}
				}
			}
	}

	/// <summary>
	/// Places boxes on free floor cells that have no orthogonal DungeonRoad neighbour. Each eligible
	/// cell has a 1 in 256 chance of getting a box, or 1 in 8 when boxes are boosted.
	/// </summary>
	void AddTreasureBox(int floor, int[,] field, int field_width, int field_height) {
		// 通常の床を調べ宝箱を配置
		for (var x = 0; x < field_width; x++) {
			for (var y = 0; y < field_height; y++) {
				if (field [x, y] == DungeonBuilder.DungeonField && objects[x,y] != DungeonObjectBuilder.Hero) {
					// Each neighbour test checks its bound first, so edge cells only look at the
					// neighbours that exist. A cell touching a DungeonRoad cell on any of its four
					// sides never gets a box.
					if (x > 0 && field [x - 1, y] == DungeonBuilder.DungeonRoad) { continue; }
					if (x < field_width - 1 && field [x + 1, y] == DungeonBuilder.DungeonRoad) { continue; }
					if (y > 0 && field [x, y - 1] == DungeonBuilder.DungeonRoad) { continue; }
					if (y < field_height - 1 && field [x, y + 1] == DungeonBuilder.DungeonRoad) { continue; }

					// 1 in 256 per eligible cell normally, or 1 in 8 with box_land. A chosen cell
					// replaces any monster code AddEnemys put there.
					int rand = Random.Range (0, box_land? 8 : 256);
					if (rand == 0) {
						// rand2 is 0 to 999, and the thresholds below are cumulative. Below floor
						// 10: large boxes for 0 to 4 (0.5%), medium for 5 to 29 (2.5%), small for
						// 30 to 69 (4%), and empty for the remaining 93%. For example, rand2 = 20
						// on floor 5 gives a medium box.
						int rand2 = Random.Range(0, 1000);
						if (floor < 10) {
							if (rand2 < 5) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 30) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 70) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						} else if (floor < 20) {
							if (rand2 < 30) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 80) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 250) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						} else if (floor < 30) {
							if (rand2 < 50) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 150) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 400) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						} else if (floor < 40) {
							if (rand2 < 100) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 300) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 600) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						} else if (floor < 50) {
							if (rand2 < 150) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 400) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 700) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						} else if (floor < 60) {
							if (rand2 < 200) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 500) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 750) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						} else {
							if (rand2 < 250) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_L;
							} else if (rand2 < 500) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_M;
							} else if (rand2 < 750) {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_S;
							} else {
								objects [x, y] = DungeonObjectBuilder.TreasureBox_0;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Places loose items on DungeonField cells other than the hero's. It runs after
	/// AddTreasureBox, so it can replace a box or monster code in the same cell. With coin_land
	/// set, only the coin branch ever runs, so that floor gets no gems, books, scrolls or potions
	/// from this step.
	/// </summary>
	void AddItem(int floor, int[,] field, int field_width, int field_height) {
		// 通常の床を調べアイテムを配置
		for (var x = 0; x < field_width; x++) {
			for (var y = 0; y < field_height; y++) {
				if (field [x, y] == DungeonBuilder.DungeonField && objects[x,y] != DungeonObjectBuilder.Hero) {
					if (coin_land) {
						// Each floor cell has a 1 in 4 chance of coins. The size split is large 5%
						// (0 to 49), medium 20% (50 to 249) and small 75%.
						if (Random.Range (0, 4) == 0) {
							int rand = Random.Range (0, 1000);
							if (rand < 50) {
								objects [x, y] = DungeonObjectBuilder.Coin_L;
							} else if (rand < 250) {
								objects [x, y] = DungeonObjectBuilder.Coin_M;
							} else {
								objects [x, y] = DungeonObjectBuilder.Coin_S;
							}
						}
					} else if (Random.Range (0, item_land? 8 : 64) == 0) {
						// rand picks the category and rand2 picks the size. Both run 0 to 999, and
						// the category thresholds are cumulative: gem 6%, book 4%, scroll 20%,
						// coins 40%, fatal potion 20%, magic potion 10%.
						int rand = Random.Range (0, 1000);
						int rand2 = Random.Range (0, 1000);
						if (rand < 60) {
							objects [x, y] = DungeonObjectBuilder.Gem;
							// Placing a gem or a book sets the static GameData.not_return_scroll
							// flag to true; nothing in this class sets it back.
							GameData.not_return_scroll = true;
						} else if (rand < 100) {
							objects [x, y] = DungeonObjectBuilder.Book;
							GameData.not_return_scroll = true;
						} else if (rand < 300) {
							objects [x, y] = DungeonObjectBuilder.Scroll;
						} else if (rand < 700) {
							// For coins and both potion kinds, rand2 gives large 10%, medium 20%
							// and small 70%. For example, rand = 450 with rand2 = 250 gives a
							// medium coin.
							if (rand2 < 100) {
								objects [x, y] = DungeonObjectBuilder.Coin_L;
							} else if (rand2 < 300) {
								objects [x, y] = DungeonObjectBuilder.Coin_M;
							} else {
								objects [x, y] = DungeonObjectBuilder.Coin_S;
							}
						} else if (rand < 900) {
							// Fatal potions use the same 10/20/70 size split for rand between 700
							// and 899.
							if (rand2 < 100) {
								objects [x, y] = DungeonObjectBuilder.Fg_Potion_L;
							} else if (rand2 < 300) {
								objects [x, y] = DungeonObjectBuilder.Fg_Potion_M;
							} else {
								objects [x, y] = DungeonObjectBuilder.Fg_Potion_S;
							}
						} else {
							// Magic potions cover rand from 900 to 999, again with the 10/20/70
							// size split.
							if (rand2 < 100) {
								objects [x, y] = DungeonObjectBuilder.Mg_Potion_L;
							} else if (rand2 < 300) {
								objects [x, y] = DungeonObjectBuilder.Mg_Potion_M;
							} else {
								objects [x, y] = DungeonObjectBuilder.Mg_Potion_S;
							}
						}
					}
				}
			}
		}
	}
}
