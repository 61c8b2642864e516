/*
 * Drives a monster that, instead of flinching, is knocked down by any hit it survives. While down,
 * physical hits only wake it and deal no damage, IsVicinityOfHero reports false, and Turn only
 * counts turns until the get-up clip; magic still hurts it and restarts the count. Otherwise Turn
 * refreshes path and attacks, chases or lowers MovePathIndex, Update slides the transform toward
 * moveTarget, and a lethal hit starts Die, which grants experience and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MicroSkeleton : Monster
{

	private const string Anim_Attack = "skeleton_attack";
	private const string Anim_Bind = "skeleton_bind";
	private const string Anim_Bite = "skeleton_bite";
	private const string Anim_Die = "skeleton_die";
	private const string Anim_Dizzy = "skeleton_dizzy";
	private const string Anim_Hit_Front = "skeleton_hit_front";
	private const string Anim_Hit_Left = "skeleton_hit_left";
	private const string Anim_Hit_Right = "skeleton_hit_right";
	private const string Anim_Idle = "skeleton_idle1";
	private const string Anim_Land_On_Ground = "skeleton_land_on_ground";
	private const string Anim_Laugh = "skeleton_laugh";
	private const string Anim_Loop_Da_Loop = "skeleton_loop_da_loop";
	private const string Anim_Panic = "skeleton_panic";
	private const string Anim_Stirr_On_Ground = "skeleton_stirr_on_ground";
	private const string Anim_Swoop_Down = "skeleton_swoop_down";
	private const string Anim_Take_Off = "skeleton_take_off";
	private const string Anim_Talk = "skeleton_talk"; // 話す
	private const string Anim_Walk = "skeleton_walk";
	private const string Anim_Get_Up = "skeleton_getup";
	private const int WakeUpCount = 3;

	/// <summary>
	/// Counts turns while isDown is set; each knockdown resets it to 0.
	/// </summary>
	int downCount = 0;
	bool isDown = false;

	public override string GetName ()
	{
		return Application.systemLanguage == SystemLanguage.Japanese ? "ドクロ川ドク男" : "Abraham";
	}

	// Use this for initialization
	void Start ()
	{
		status.SetType (DungeonObjectBuilder.MicroSkeleton);
		PlayAnimation (Anim_Idle);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isMove) {
			Vector3 old = transform.position;
			// Glides toward moveTarget with walkSpeed as the smoothing time, stopping and snapping
			// once Unity's epsilon-based Vector3 equality finds no change in a frame.
			transform.position = Vector3.SmoothDamp (transform.position, moveTarget, ref velocity, walkSpeed);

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
		status.AddBaseAttack (LevelManager.MonsterDefenseCriterion (floor, gameManager.saveData.GetDifficulty ()) + 6);
		status.AddBaseDefense (LevelManager.MonsterAttackCriterion (floor, gameManager.saveData.GetDifficulty ()) - 15);
		status.AddBaseSpeed ((int)(LevelManager.MonsterSpeedCriterion (floor, gameManager.saveData.GetDifficulty ()) * 1.5f));
		status.AddMaxHp (35);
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
		PlayAnimation (Anim_Idle);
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
		
		// Checked after stop and sleep, so a sleeping or stopped skeleton does not advance
		// downCount.
		if (isDown) {
			// Trace: a knockdown sets downCount to 0; the next three turns raise it to 1, 2 and 3,
			// and the fourth sees 3, clears isDown and plays the get-up clip, yet still returns 0,
			// so the skeleton acts again on the fifth.
			if (downCount >= WakeUpCount) {
				isDown = false;
				PlayAnimationAfterIdle (0, Anim_Get_Up);
			}

			downCount++;
			return 0;
		}
		

		// パニック状態なら
		if (status.isPanic && path.Count > 0 && gameManager.HaveMonster (path [0].X, path [0].Y)) {
			Monster monster = gameManager.GetMonster (path [0].X, path [0].Y);
			AttackTo (path [0], monster);
			
			return 3;
		}
		
		if (path.Count == 1) {
			// 主人公がすぐそばにいるなら攻撃する
			AttackTo (path [0]);
			return 3;
		} else if (isFounded && path.Count > 0 && !gameManager.HaveMonster (path [MovePathIndex].X, path [MovePathIndex].Y)) {
			// 主人公が遠くにいるなら追跡する
			MoveTo (path [MovePathIndex]);
			
			// マップに表示されていたら
			if (enemyRenderer.isVisible) {
				// 0.25 is returned only when the skeleton stepped, is on screen and the hero is
				// within three path cells; every other non-attack outcome returns 0.
				if (IsVicinityOfHero ()) {
					return 0.25f;
				}
				
				return 0;
			}
			
			return 0;
		}

		// Reached when no attack or step happened, such as an empty path, an unfound hero or a
		// monster on the next cell.
		MovePathIndex--;

		return 0;

	}

	// 攻撃を受けた
	public override void Damage (float interval, int heroRotate, int heroAttack)
	{
		status.isSleeping = false;

		// A downed skeleton takes no physical damage, though the sleep flag above is still
		// cleared.
		if (isDown) {
			return;
		}

		// 攻撃してきた側から見て敵が向いている方を取得する
		int monsterRotate = (int)transform.eulerAngles.y;
		
		// 差分を求める
		int rotate = (int)Mathf.DeltaAngle (monsterRotate, heroRotate);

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
			// Every facing plays the die clip as the knockdown pose, through the overload that
			// takes the interval, so rotate only decides whether a clip plays: an angle that is
			// not a multiple of 90 plays none, yet isDown is still set.
			if (rotate == 0) {
				PlayAnimation (interval, Anim_Die);
			} else if (rotate == 180) {
				PlayAnimation (interval, Anim_Die);
			} else if (rotate == 270 || rotate == -90) {
				PlayAnimation (interval, Anim_Die);
			} else if (rotate == 90) {
				PlayAnimation (interval, Anim_Die);
			}

			isDown = true;
			downCount = 0;
		}
	}

	public override void MagicDamage (float interval, int heroAttack, int type)
	{
		status.isSleeping = false;
		// The three steps net a doubling: 10 becomes 40, 10, then 20, which deals 8 against
		// defense 12.
		heroAttack = (int)(heroAttack * 4f);
		heroAttack = (int)(heroAttack * 0.25f);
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
			// Magic ignores isDown, so it damages a downed skeleton and restarts its count.
			PlayAnimation (interval, Anim_Die);
			isDown = true;
			downCount = 0;
		}
	}
	
	private void PlayAnimationAfterIdle (float interval, string anim_name)
	{
		StartCoroutine (AfterIdle (interval, anim_name));
	}
	
	/// <summary>
	/// Waits interval seconds, plays the clip, polls each frame until it ends, then falls back to
	/// the panic clip or idle.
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

		// Experience goes to the Hero found in the scene when the death clip starts; once it ends,
		// the effect, particle and Destroy follow, and StopAllCoroutines ends pending coroutines.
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
		
		// Unity's null check on this skips the display if the object was destroyed during the
		// walkSpeed plus interval wait.
		if (gameManager != null && this != null && status != null) {
			gameManager.ShowDamageBar (this, status.GetMaxHp (), status.GetHp () + damage, damage);
			gameManager.gameUI.toast.ShowText (TextManager.DamegeMessage (GetName (), Mathf.Abs (damage)));
		}
	}

	
	// 攻撃する
	public override void Attack ()
	{
		PlayAnimationAfterIdle (0, Anim_Attack);
		gameManager.hero.Damage (0.25f, status.GetBaseAttack (), status.GetBaseSpeed (), (int)transform.eulerAngles.y, GetName ());
	}

	// モンスターを攻撃する
	public override void Attack (Monster attackTarget)
	{
		PlayAnimationAfterIdle (0, Anim_Attack);
		attackTarget.Damage (0.25f, (int)transform.eulerAngles.y, status.GetBaseAttack ());
	}

	// 主人公へ向けて移動する
	public override void Walk (Vector3 target, float rotate)
	{
		moveTarget = target;
		transform.rotation = Quaternion.Euler (0f, rotate, 0f);
		PlayAnimation (Anim_Walk);
		isMove = true;
	}

	// 指定されたレベルの時の攻撃力を返す
	public override int GetAttack (int level)
	{
		// Level 4 gives attack 4 + 2 = 6, and the other two methods give defense 6 and HP 11.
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
		if (status.isStop || status.isSleeping || isDown) {
			return false;
		}
		
		// 主人公が近いかどうか
		if (path != null) {
			// A null path gives false; otherwise three cells or fewer count as near.
			return path.Count <= 3 || path.Count == 0;
		}
		
		return false;
	}
}
