using UnityEngine;

/// <summary>
/// Item lying on the floor (coins, potions, scrolls, books, crystals, the sage's book). Stepping
/// on it hands it to the hero, and it goes away once the hero has taken it.
/// </summary>
public class ItemObject : MonoBehaviour {

	/// <summary>
	/// The item code of this prefab, one of DungeonObjectBuilder's item codes (Coin_S .. Gem,
	/// End_BOOK).
	/// </summary>
	public int itemType = DungeonObjectBuilder.Coin_S;

	private ItemStatus status;

	public void SetStatus(ItemStatus s){
		status = s;
	}

	void Start () {
		// A restored item has its saved status already; a newly placed one takes the prefab's
		// type and its cell.
		if (status == null) {
			status = new ItemStatus ();
			SetCell ();
		}
	}

	void SetCell(){
		status.itemType = itemType;
		Vector3 pos = transform.position;
		status.x = (int)Mathf.Round (pos.x);
		status.y = (int)Mathf.Round (pos.y);
		status.z = (int)Mathf.Round (pos.z);
	}

	/// <summary>
	/// Stays on the floor when the hero can't take it (a full bag, or the sage's book, which ends
	/// the run instead).
	/// </summary>
	public void GetItem(){
		Hero hero = FindObjectOfType<Hero> ();
		if (hero.AddItem (status)) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// The casts truncate toward zero, so x 3.9 matches cell 3.
	/// </summary>
	public bool HaveItem(int x, int y){
		Vector3 pos = transform.position;
		if((int)(pos.x)==x && (int)(pos.z)==y){
			return true;
		}
		return false;
	}

	public void Move(int x, int y){
		transform.position = new Vector3 (x, transform.position.y, y);
		// Keeps the saved status in step with the new cell.
		SetCell ();
	}

	public string GetJson(){
		return JsonUtility.ToJson (status);
	}
}
