/*
 * Represents an unopened chest on the map and records its kind and placement in a TreasureStatus
 * that GetJson serializes. GetItem refuses when the hero has reached the item limit. Otherwise it
 * starts a coroutine that plays the opening, rolls a trap or a reward depending on the box kind,
 * and then destroys the box. Move keeps the saved status in step with the transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureBox : MonoBehaviour {
	public enum TreasureType{
		_0 = 50,
		_S = 51,
		_M = 52,
		_L = 53,
	};

	public TreasureType type = TreasureType._0;

	public ParticleSystem getItemParticle;
	public ParticleSystem trapParticlePrefab;

	private Animation anim;
	private TreasureStatus status;
	private bool isOpened = false;

	public void SetStatus(TreasureStatus s){
		status = s;
	}

	void Awake () {
		anim = GetComponent<Animation> ();
	}

	void Start () {
		status = new TreasureStatus ();
		status.SetTreasure ((int)type, transform.position, transform.rotation.eulerAngles.y);
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Returns false and shows a toast when the hero can carry nothing more. True means the opening
	/// has started, not that an item was gained.
	/// </summary>
	public bool GetItem(){
		Hero hero = FindObjectOfType<Hero> ();
		if (hero.IsItemLimit ()) {
			if(hero.gameManager!=null){
				hero.gameManager.gameUI.toast.ShowText (TextManager.GetItemLimitMessage ());
			}
			return false;
		}
		StartCoroutine (GetItemCoroutine (hero));
		return true;
	}

	IEnumerator GetItemCoroutine(Hero hero){
		isOpened = true;
		anim.Play ("open");
		SoundManager.PlaySE (SoundManager.SE.TAKARA);

		yield return new WaitForSeconds (0.15f);

		// r runs from 0 to 999. _S traps above 100, _M above 250, _L above 500, and _0 never
		// traps. For r = 300, _S and _M trap while _L rewards.
		int r = Random.Range (0, 1000);
		if ((type==TreasureType._S && r>100) || 
			(type==TreasureType._M && r>250) ||
			(type==TreasureType._L && r>500)) {
			// Without a trap prefab no penalty is applied, but the box is still destroyed at the
			// end.
			if(trapParticlePrefab!=null){
				SoundManager.PlaySE (SoundManager.SE.T_NEGATIVE, 1f);
				Vector3 pos = transform.position;
				pos.y = 2f;
				ParticleSystem trap = Instantiate( trapParticlePrefab, pos, transform.rotation );
				trap.Play();

				if(hero.gameManager!=null){
					// Bands of trapType: 0-99 leaves 1 HP, 100-299 panic, 300-499 poison, 500-699
					// removes all MP, and 700-999 removes half the HP rounded down. For example,
					// 35 HP passes -17.
					int trapType = Random.Range(0, 1000);
					if(trapType<100){
						hero.AddHp(-(hero.GetHp()-1));
						hero.gameManager.gameUI.toast.ShowText(TextManager.GetTrapMessage01());
					} else if(trapType<300){
						hero.Panic();
						hero.gameManager.gameUI.toast.ShowText(TextManager.GetTrapMessage02());
					} else if(trapType<500){
						hero.Poison();
						hero.gameManager.gameUI.toast.ShowText(TextManager.GetTrapMessage03());
					} else if(trapType<700){
						hero.AddMp(-(hero.GetMp()));
						hero.gameManager.gameUI.toast.ShowText(TextManager.GetTrapMessage04());
					} else {
						hero.AddHp(-(hero.GetHp()/2));
						hero.gameManager.gameUI.toast.ShowText(TextManager.GetTrapMessage05());
					}
				}
			}
		} else {
			SoundManager.PlaySE (SoundManager.SE.T_POSITIVE, 0.5f);

			// The int overload of Random.Range excludes max, so equipment ids are 2-4 for _S, 4-7
			// for _M, 7-19 for _L and 0-2 otherwise.
			int min = 0;
			int max = 0;
			if(type==TreasureType._S){
				min = 2;
				max = 5;
			} else if(type==TreasureType._M){
				min = 4;
				max = 8;
			} else if(type==TreasureType._L){
				min = 7;
				max = 20;
			} else {
				min = 0;
				max = 3;
			}

			GameData gameData = FindObjectOfType<GameData>();
			if(type==TreasureType._S || type==TreasureType._0){
				// Half the time a random item is drawn instead, and the draw is repeated whenever
				// it is one of the five shield items.
				if(Random.Range(0, 2)==0){
					List<Item> items = gameData.GetItemList();
					bool end = false;
					while(!end){
						Item item = items[Random.Range(0, items.Count)];
						if(item.item_id==(int)Lottery.ITEM.ITEM_SHIELD_PANIC
							|| item.item_id==(int)Lottery.ITEM.ITEM_SHIELD_POISON
							|| item.item_id==(int)Lottery.ITEM.ITEM_SHIELD_SEAL
							|| item.item_id==(int)Lottery.ITEM.ITEM_SHIELD_SLEEP
							|| item.item_id==(int)Lottery.ITEM.ITEM_SHIELD_STUN){
							continue;
						}
						hero.AddItem(item);
						end = true;
					}
				} else {
					Equipment e = null;
					// Draws random id and type pairs until GameData returns an existing piece of
					// equipment.
					while(e==null){
						int weaponId = Random.Range(min, max);
						int weaponType = Random.Range(0, 6);
						e = gameData.GetEquipment(weaponId, weaponType);
					}
					hero.AddEquipment(e);
				}
			} else {
				Equipment e = null;
				while(e==null){
					int weaponId = Random.Range(min, max);
					int weaponType = Random.Range(0, 6);
					e = gameData.GetEquipment(weaponId, weaponType);
				}
				hero.AddEquipment(e);
			}

			if(getItemParticle!=null){
				Vector3 pos = transform.position;
				pos.y = 1f;
				ParticleSystem particle = Instantiate( getItemParticle, pos, Quaternion.Euler( Vector3.zero ) );
				particle.Play();
			}
		}
		
		yield return new WaitForSeconds (0.1f);
		Destroy (gameObject);
	}

	public bool IsOpend(){
		return isOpened;
	}

	/// <summary>
	/// Compares the truncated x and z of the position with the grid cell, so y here means the world
	/// z axis.
	/// </summary>
	public bool HaveBox(int x, int y){
		Vector3 pos = transform.position;
		if((int)(pos.x)==x && (int)(pos.z)==y){
			return true;
		}
		return false;
	}

	public void Move(int x, int y){
		transform.position = new Vector3 (x, transform.position.y, y);
		status.SetTreasure ((int)type, transform.position, transform.rotation.eulerAngles.y);
	}

	public string GetJson(){
		return JsonUtility.ToJson (status);
	}
}
