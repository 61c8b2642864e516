/*
 * Drives one dungeon monster type: InitMonster sets its stats from the floor and saved difficulty,
 * Turn picks an action, and Damage, MagicDamage and Die handle being hit. Each Turn refreshes
 * path, then attacks the adjacent cell, sometimes stamps the ground to raise every monster's find
 * count, or steps along path, while Update slides the transform toward moveTarget. Hits lower HP
 * at once, but the damage bar and hit clip follow through delayed coroutines, and a lethal hit
 * sets isDie and starts Die.
 */
using UnityEngine;
using System.Collections;

public class MicroOrc : Monster
{
	private const string Anim_Attack_Repeatedly = "orc_attack_repeatedly";
	private const string Anim_Bind = "orc_bind";
	private const string Anim_Bite = "orc_bite";
	private const string Anim_Die = "orc_die";
	private const string Anim_Dizzy = "orc_dizzy";
	private const string Anim_Hit_Front = "orc_hit_front";
	private const string Anim_Hit_Left = "orc_hit_left";
	private const string Anim_Hit_Right = "orc_hit_right";
	private const string Anim_Idle = "orc_idle";
	private const string Anim_Land_On_Ground = "orc_land_on_ground";
	private const string Anim_Laugh = "orc_laugh";
	private const string Anim_Loop_Da_Loop = "orc_loop_da_loop";
	private const string Anim_Panic = "orc_panic";
	private const string Anim_Stirr_On_Ground = "orc_stirr_on_ground";
	private const string Anim_Swoop_Down = "orc_swoop_down";
	private const string Anim_Take_Off = "orc_take_off";
	private const string Anim_Talk = "orc_talk"; // 話す
	private const string Anim_Ground_Smash = "orc_ground_smash";
	private const string Anim_Sleep = "orc_sleeping";

	public override string GetName ()
	{	
		return Application.systemLanguage == SystemLanguage.Japanese ? "ボンサイ" : "Michael";
	}

	// Use this for initialization
	void Start ()
	{
		status.SetType (DungeonObjectBuilder.MicroOrc);
		PlayAnimation (Anim_Idle);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isMove) {
			Vector3 old = transform.position;
			// Glides toward moveTarget with walkSpeed as the smoothing time.
			transform.position = Vector3.SmoothDamp (transform.position, moveTarget, ref velocity, walkSpeed);


			// Unity's Vector3 equality allows a tiny epsilon, so the move ends once a frame's step
			// becomes negligible, and the next line snaps to the exact target.
			if (old == transform.position) {
				isMove = false;
				transform.position = moveTarget;
			}
		}
	}

	// 敵の初期化
	public override void InitMonster (int floor, int[,] field, int w, int h)
	{

		PlayAnimation (Anim_Idle);
		transform.rotation = Quaternion.Euler (0f, 90f * Random.Range (0, 4), 0f);

		this.field = field;
		status.AddBaseAttack (LevelManager.MonsterDefenseCriterion (floor, gameManager.saveData.GetDifficulty ()) + 13);
		status.AddBaseDefense (LevelManager.MonsterAttackCriterion (floor, gameManager.saveData.GetDifficulty ()) - 70);
		status.AddBaseSpeed ((int)(LevelManager.MonsterSpeedCriterion (floor, gameManager.saveData.GetDifficulty ()) * 2f));
		status.AddMaxHp (150);
		status.AddExperiencePoint (LevelManager.GetMonsterEX (floor));		
	}

	// パニック状態にする
	public override bool ToPanic ()
	{
		if (status.isSleeping) {
			return false;
		}

		PlayAnimation (Anim_Panic);
		status.isPanic = true;

		return true;
	}

	// 眠らせる
	public override bool ToSleep ()
	{
		PlayAnimation (Anim_Sleep);
		status.isSleeping = true;
		return true;
	}

	// 止まらせる
	public override bool ToStop ()
	{
		PlayAnimation (Anim_Idle);
		status.isStop = true;
		return true;
	}

	// 番
	public override float Turn ()
	{
		// ターン開始に経路をアップデートする
		UpdatePath ();

		if (isDie) {
			return 0;
		}

		// 回復
		Recover ();

		// 自分の位置を調べてもし止まっている、もしくは眠っているなら何もしない
		if (status.isStop || status.isSleeping) {
			return 0;
		}

		// パニック状態なら
		if (status.isPanic && path.Count > 0 && gameManager.HaveMonster (path [0].X, path [0].Y)) {
			// Panic turns the attack on a monster standing on the first path cell instead of the
			// hero.
			Monster monster = gameManager.GetMonster (path [0].X, path [0].Y);
			AttackTo (path [0], monster);

			// Turn returns 3 after either kind of attack and 0 in every other case.
			return 3;
		}

		if (path.Count == 1) {
			// 主人公がすぐそばにいるなら攻撃する
			AttackTo (path [0]); 
			return 3;
		} else if (isFounded && path.Count > 0 && !gameManager.HaveMonster (path [MovePathIndex].X, path [MovePathIndex].Y)) {
			// At path lengths 3 to 6, Random.Range(0, 3) yields 0, 1 or 2, so the orc stamps in
			// place one time in three instead of stepping.
			if (path.Count >= 3 && path.Count <= 6 && isFounded && Random.Range (0, 3) == 0) {
				Stamp ();
			} else {
				// 主人公が遠くにいるなら追跡する
				MoveTo (path [MovePathIndex]);

				// マップに表示されていたら
				if (enemyRenderer.isVisible) {
					return 0;
				}

				return 0;
			}
		}else {
			MovePathIndex--;
		}

		return 0;
	}



	/// <summary>
	/// Stamps the ground: the smash clip starts at once, every monster listed in
	/// gameManager.monsters gets AddFindCount, and the bump effect plays four times with first
	/// arguments 0.5, 1, 1.5 and 2.
	/// </summary>
	private void Stamp ()
	{
		PlayAnimationAfterIdle (0, Anim_Ground_Smash);

		// マップに出現しているモンスター全ての発見カウントを増やす
		var monsters = gameManager.monsters;
		foreach (Monster monster in monsters) {
			monster.AddFindCount ();
		}

		SoundManager.PlaySE (0.5f, SoundManager.SE.MONSTER_BUMP);
		SoundManager.PlaySE (1f, SoundManager.SE.MONSTER_BUMP);
		SoundManager.PlaySE (1.5f, SoundManager.SE.MONSTER_BUMP);
		SoundManager.PlaySE (2f, SoundManager.SE.MONSTER_BUMP);
	}


	// 攻撃を受けた
	public override void Damage (float interval, int heroRotate, int heroAttack)
	{
		status.isSleeping = false;
		// Damage is attack minus base defense, at least 1: attack 10 against defense 12 gives -2,
		// raised to 1.
		int damage = heroAttack - status.GetBaseDefense ();

		if (damage <= 0) {
			damage = 1;
		}

		// The bar reads HP after its delay, by which time AddHp below has run, so it adds damage
		// back to show the value before the hit.
		StartCoroutine (ShowDamageBar (interval, damage));

		status.AddHp (-damage);

		// HPが0以下なら死亡処理
		if (status.GetHp () <= 0) {
			isDie = true;
			StartCoroutine (Die (interval));
		} else {
			// 攻撃してきた側から見て敵が向いている方を取得する
			int monsterRotate = (int)transform.eulerAngles.y;

			// 差分を求める
			int rotate = (int)Mathf.DeltaAngle (monsterRotate, heroRotate);

			// Mathf.DeltaAngle returns a value in (-180, 180], so side hits arrive as 90 or -90; 0
			// and 180 both use the front clip, and an angle that is not a multiple of 90 plays no
			// hit clip.
			if (rotate == 0) {
				PlayAnimationAfterIdle (interval, Anim_Hit_Front);
			} else if (rotate == 180) {
				PlayAnimationAfterIdle (interval, Anim_Hit_Front);
			} else if (rotate == 270 || rotate == -90) {
				PlayAnimationAfterIdle (interval, Anim_Hit_Right);
			} else if (rotate == 90) {
				PlayAnimationAfterIdle (interval, Anim_Hit_Left);
			}
		}
	}

	public override void MagicDamage (float interval, int heroAttack, int type)
	{
		status.isSleeping = false;
		// Magic doubles the attack before defense is subtracted: 10 against defense 12 gives 20 -
		// 12 = 8.
		heroAttack = (int)(heroAttack * 2f);
		int damage = heroAttack - status.GetBaseDefense ();

		if (damage <= 0) {
			damage = 1;
		}

		StartCoroutine (ShowDamageBar (interval, damage));

		status.AddHp (-damage);

		// HPが0以下なら死亡処理
		if (status.GetHp () <= 0) {
			isDie = true;
			StartCoroutine (Die (interval));
		} else {
			PlayAnimationAfterIdle (interval, Anim_Hit_Front);
		}
	}

	private void PlayAnimationAfterIdle (float interval, string anim_name)
	{
		StartCoroutine (AfterIdle (interval, anim_name));
	}

	/// <summary>
	/// Waits interval seconds, plays the clip, polls each frame until it stops, then returns to the
	/// panic clip while panicked or else to idle.
	/// </summary>
	private IEnumerator AfterIdle (float interval, string anim_name)
	{
		yield return new WaitForSeconds (interval);

		PlayAnimation (anim_name);

		while (true) {
			if (!IsPlayingAnimation (anim_name)) {
				if (status.isPanic) {
					PlayAnimation (Anim_Panic);
				} else {
					PlayAnimation (Anim_Idle);
				}

				break;
			}

			yield return null;
		}
	}


	// 死亡する
	private IEnumerator Die (float interval)
	{
		yield return new WaitForSeconds (interval + 0.25f);

		PlayAnimation (Anim_Die);

		// Experience is granted when the death clip starts, not when the object is destroyed.
		Hero hero = GameObject.FindObjectOfType<Hero> ();
		hero.AddExperiencePoint (status.GetExperiencePoint ());

		while (true) {
			if (!IsPlayingAnimation (Anim_Die)) {
				SoundManager.PlaySE (SoundManager.SE.MONSTER_DIE);
				Instantiate (dethParticle, transform.position, transform.rotation);
				Destroy (gameObject);
				break;
			}

			yield return null;
		}
		StopAllCoroutines ();
	}

	private IEnumerator ShowDamageBar (float interval, int damage)
	{
		yield return new WaitForSeconds (walkSpeed + interval);

		// Unity's null check on this skips the display when the object was destroyed during the
		// wait.
		if (gameManager != null && this != null && status != null) {
			gameManager.ShowDamageBar (this, status.GetMaxHp (), status.GetHp () + damage, damage);
			gameManager.gameUI.toast.ShowText (TextManager.DamegeMessage (GetName (), Mathf.Abs (damage)));
		}
	}


	// 攻撃する
	public override void Attack ()
	{
		PlayAnimationAfterIdle (0, Anim_Attack_Repeatedly);
		gameManager.hero.Damage (0.25f, status.GetBaseAttack (), status.GetBaseSpeed (), (int)transform.eulerAngles.y, GetName ());
	}

	// モンスターを攻撃する
	public override void Attack (Monster attackTarget)
	{
		PlayAnimationAfterIdle (0, Anim_Attack_Repeatedly);
		attackTarget.Damage (0.25f, (int)transform.eulerAngles.y, status.GetBaseAttack ());
	}


	// 主人公へ向けて移動する
	public override void Walk (Vector3 target, float rotate)
	{
		moveTarget = target;
		transform.rotation = Quaternion.Euler (0f, rotate, 0f);
		isMove = true;
	}

	// 指定されたレベルの時の攻撃力を返す
	public override int GetAttack (int level)
	{
		// Level 5 gives attack 4 + (int)2.5 = 6; GetDefense gives 6 and GetHp 3 + 10 = 13 for the
		// same level.
		int attack = 4;
		return attack + (int)(0.5f * level);
	}
	
	// 指定されたレベルの時の防御力を返す
	public override int GetDefense (int level)
	{
		int defense = 3;
		return defense + (int)(0.5f * level);
	}
	
	// 指定されたレベルの時のHPを返す
	public override int GetHp (int level)
	{
		int hp = 3;
		return hp + 2 * level;
	}

	// 主人公が近いかどうか
	public override bool IsVicinityOfHero ()
	{
		// 自分の位置を調べてもし止まっている、もしくは眠っているなら何もしない
		if (status.isStop || status.isSleeping) {
			return false;
		}
		
		// 主人公が近いかどうか
		if (path != null) {
			// Near means three path cells or fewer, an empty path included; a null path gives
			// false.
			return path.Count <= 3 || path.Count == 0;
		}
		
		return false;
	}
}
