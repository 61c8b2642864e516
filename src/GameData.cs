/*
 * Loads the static equipment, item, magic and skill tables from four JSON text assets on Awake and
 * serves lookups by id. Each asset must hold a JSON array of objects; the matching DecodeIListTo
 * method rebuilds its list one record at a time, and the Get methods scan those lists linearly,
 * returning the first match or null. GetItemForItemType also maps item-type codes defined on
 * DungeonObjectBuilder to fixed item ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class GameData : MonoBehaviour {

	public TextAsset equipment;
	public TextAsset item;
	public TextAsset magic;
	public TextAsset skill;

	List<Equipment> equipmentList;
	List<Item> itemList;
	List<Magic> magicList;
	List<Skill> skillList;

	/// <summary>
	/// Static, so it applies across every GameData; when true, GetItemForItemType leaves id 17 out
	/// of the scroll pool.
	/// </summary>
	public static bool not_return_scroll = false;

	/// <summary>
	/// Awake fills the lists before any Start runs, but another component's Awake may run first and
	/// see null lists, since Awake order across objects is not fixed.
	/// </summary>
	void Awake () {
		LoadJsonData();
	}

	// Use this for initialization
	void Start () {
	}

	void LoadJsonData()
	{
		// Equipment
		IList json_e = Json.Deserialize(equipment.text) as IList;
		DecodeIListToEquipment(json_e);

		// Item
		IList json_i = Json.Deserialize(item.text) as IList;
		DecodeIListToItem(json_i);

		// Magic
		IList json_m = Json.Deserialize(magic.text) as IList;
		DecodeIListToMagic(json_m);

		// Skill
		IList json_s = Json.Deserialize(skill.text) as IList;
		DecodeIListToSkill(json_s);
	}

	public List<Equipment> GetEquipmentList()
	{
		return equipmentList;
	}

	public Equipment GetEquipment(int id, int type)
	{
		// Matches on both id and type, so the same item_id may appear under different types.
		foreach (Equipment e in equipmentList)
		{
			if (e.item_id == id && e.item_type == type)
			{
				return e;
			}
		}
		return null;
	}

	/// <summary>
	/// Json用IListをEquipmentへ変換
	/// </summary>
	public void DecodeIListToEquipment(IList json)
	{
		// Replaces the previous list, so a second call discards earlier entries.
		equipmentList = new List<Equipment> ();

		foreach( IDictionary obj in json ){
			Equipment e = new Equipment();
			e.name_j = (string)obj ["name_j"];
			e.name_u = (string)obj ["name_u"];
			e.desc_j = (string)obj ["desc_j"];
			e.desc_u = (string)obj ["desc_u"];
			// MiniJSON yields whole numbers as boxed long, so each is unboxed to long before
			// narrowing to int; a missing key or a number with a decimal point makes the unboxing
			// throw and stops the load.
			e.item_id    = (int)(long)obj ["item_id"];
			e.item_type  = (int)(long)obj ["item_type"];
			e.sprite_name = (string)obj ["sprite_name"];
			e.am    = (int)(long)obj ["am"];
			e.ax    = (int)(long)obj ["ax"];
			e.mam   = (int)(long)obj ["mam"];
			e.max   = (int)(long)obj ["max"];
			e.dm    = (int)(long)obj ["dm"];
			e.dx    = (int)(long)obj ["dx"];
			e.mdm   = (int)(long)obj ["mdm"];
			e.mdx   = (int)(long)obj ["mdx"];
			e.sdm   = (int)(long)obj ["sdm"];
			e.sdx   = (int)(long)obj ["sdx"];
			e.sm    = (int)(long)obj ["sm"];
			e.sx    = (int)(long)obj ["sx"];
			e.cost  = (int)(long)obj ["cost"];

			equipmentList.Add( e );
		}
	}

	public List<Item> GetItemList()
	{
		return itemList;
	}

	public Item GetItem(int id)
	{
		foreach (Item i in itemList)
		{
			if (i.item_id == id)
			{
				return i;
			}
		}
		return null;
	}

	/// <summary>
	/// アイテムタイプから該当するアイテムを返す
	/// </summary>
	public Item GetItemForItemType(int itemType)
	{
		// These codes are checked before the id fallback at the end, so a code equal to one of
		// these constants never reaches that search.
		if (itemType == DungeonObjectBuilder.Coin_S)
		{
			return GetItem(52);
		}
		if (itemType == DungeonObjectBuilder.Coin_M)
		{
			return GetItem(53);
		}
		if (itemType == DungeonObjectBuilder.Coin_L)
		{
			return GetItem(54);
		}
		if (itemType == DungeonObjectBuilder.Mg_Potion_S)
		{
			return GetItem(30);
		}
		if (itemType == DungeonObjectBuilder.Mg_Potion_M)
		{
			return GetItem(31);
		}
		if (itemType == DungeonObjectBuilder.Mg_Potion_L)
		{
			return GetItem(32);
		}
		if (itemType == DungeonObjectBuilder.Fg_Potion_S)
		{
			return GetItem(33);
		}
		if (itemType == DungeonObjectBuilder.Fg_Potion_M)
		{
			return GetItem(34);
		}
		if (itemType == DungeonObjectBuilder.Fg_Potion_L)
		{
			return GetItem(35);
		}
		if (itemType == DungeonObjectBuilder.Scroll)
		{
			if (not_return_scroll)
			{
				// One id is drawn uniformly from the pool: 12 candidates with the flag set, 13
				// without, the difference being id 17.
				int[] ids={3,4,5,18,19,20,21,23,24,25,26,27};
				return GetItem(ids[UnityEngine.Random.Range(0, ids.Length)]);
			}
			else
			{
				int[] ids={3,4,5,17,18,19,20,21,23,24,25,26,27};
				return GetItem(ids[UnityEngine.Random.Range(0, ids.Length)]);
			}
		}
		if (itemType == DungeonObjectBuilder.Book)
		{
			return GetItem(55);
		}
		if (itemType == DungeonObjectBuilder.Gem)
		{
			return GetItem(56);
		}
		// Any other code is treated directly as an item_id.
		List<Item> itemList = GetItemList();
		foreach (Item item in itemList)
		{
			if (item.item_id == itemType)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Json用IListをItemへ変換
	/// </summary>
	public void DecodeIListToItem(IList json )
	{
		itemList = new List<Item> ();

		foreach( IDictionary obj in json ){
			Item it = new Item();
			it.name_j = (string)obj ["name_j"];
			it.name_u = (string)obj ["name_u"];
			it.desc_j = (string)obj ["desc_j"];
			it.desc_u = (string)obj ["desc_u"];
			it.item_id   = (int)(long)obj ["item_id"];
			it.item_type = (int)(long)obj ["item_type"];
			it.sprite_name = (string)obj ["sprite_name"];
			it.cost  = (int)(long)obj ["cost"];

			itemList.Add( it );
		}
	}

	public List<Magic> GetMagicList()
	{
		return magicList;
	}

	public Magic GetMagic(int id)
	{
		foreach (Magic m in magicList)
		{
			if (m.magic_id == id)
			{
				return m;
			}
		}
		return null;
	}

	/// <summary>
	/// Json用IListをMagicへ変換
	/// </summary>
	public void DecodeIListToMagic(IList json )
	{
		magicList = new List<Magic> ();

		foreach( IDictionary obj in json ){
			Magic m = new Magic();
			m.name_j = (string)obj ["name_j"];
			m.name_u = (string)obj ["name_u"];
			m.desc_j = (string)obj ["desc_j"];
			m.desc_u = (string)obj ["desc_u"];
			// Magic and skill records are keyed by magic_id and skill_id instead of item_id, with
			// the same long-to-int unboxing.
			m.magic_id   = (int)(long)obj ["magic_id"];
			m.magic_type = (int)(long)obj ["magic_type"];
			m.a = (int)(long)obj ["a"];
			m.cost  = (int)(long)obj ["cost"];
			m.sprite_name = (string)obj ["sprite_name"];
			magicList.Add( m );
		}
	}

	public List<Skill> GetSkillList()
	{
		return skillList;
	}

	public Skill GetSkill(int id)
	{
		foreach (Skill s in skillList)
		{
			if (s.skill_id == id)
			{
				return s;
			}
		}
		return null;
	}

	/// <summary>
	/// Json用IListをSkillへ変換
	/// </summary>
	public void DecodeIListToSkill(IList json )
	{
		skillList = new List<Skill> ();

		foreach( IDictionary obj in json ){
			Skill s = new Skill();
			s.name_j = (string)obj ["name_j"];
			s.name_u = (string)obj ["name_u"];
			s.desc_j = (string)obj ["desc_j"];
			s.desc_u = (string)obj ["desc_u"];
			s.skill_id   = (int)(long)obj ["skill_id"];
			s.skill_type = (int)(long)obj ["skill_type"];
			s.add = (int)(long)obj ["add"];
			s.cost  = (int)(long)obj ["cost"];
			s.sprite_name = (string)obj ["sprite_name"];
			skillList.Add( s );
		}
	}

}
