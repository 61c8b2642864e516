/*
 * Drives a fast monster that can cover two path cells in one turn. Turn refreshes path, then
 * attacks when adjacent; when chasing it steps to the cell at MovePathIndex and, with two cells
 * left, attacks the next cell at once, or else takes a second step if that cell is free, advancing
 * MovePathIndex. Update slides the transform toward moveTarget, hits lower HP at once while the
 * damage bar and hit clip follow through coroutines, and a lethal hit starts Die, which grants
 * experience and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class MicroWerewolf : Monster
{
	private const string Anim_Attack_Repeatedly = "wolf_attack_repeatedly";
	private const string Anim_Bind = "wolf_bind";
	private const string Anim_Bite = "wolf_bite";
	private const string Anim_Die = "wolf_die";
	private const string Anim_Dizzy = "wolf_dizzy";
	private const string Anim_Hit_Front = "wolf_hit_front";
	private const string Anim_Hit_Left = "wolf_hit_left";
	private const string Anim_Hit_Right = "wolf_hit_right";
	private const string Anim_Idle = "wolf_idle1";
	private const string Anim_Land_On_Ground = "wolf_land_on_ground";
	private const string Anim_Laugh = "wolf_laugh";
	private const string Anim_Loop_Da_Loop = "wolf_loop_da_loop";
	private const string Anim_Panic = "wolf_panic";
	private const string Anim_Stirr_On_Ground = "wolf_stirr_on_ground";
	private const string Anim_Swoop_Down = "wolf_swoop_down";
	private const string Anim_Take_Off = "wolf_take_off";
	private const string Anim_Talk = "wolf_talk"; // 話す
	private const string Anim_Walk = "wolf_walk";

	public override string GetName ()
	{
		
		return Application.systemLanguage == SystemLanguage.Japanese ? "ウルフ斎藤" : "Frederick";
	}
	
	// Use this for initialization
	void Start ()
	{
		status.SetType (DungeonObjectBuilder.MicroWerewolf);
		PlayAnimation (Anim_Idle);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isMove) {
			Vector3 old = transform.position;
			transform.position = Vector3.SmoothDamp (transform.position, moveTarget, ref velocity, walkSpeed);
			
			// Unity's Vector3 equality allows a tiny epsilon, so the move ends once SmoothDamp's
			// step becomes negligible, then snaps to the exact target.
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
		// Random.Range with int bounds excludes the top, giving a facing of 0, 90, 180 or 270
		// degrees.
		transform.rotation = Quaternion.Euler (0f, 90f * Random.Range (0, 4), 0f);
		
		this.field = field;
		status.AddBaseAttack (LevelManager.MonsterDefenseCriterion (floor, gameManager.saveData.GetDifficulty ()) + 2);
		status.AddBaseDefense (LevelManager.MonsterAttackCriterion (floor, gameManager.saveData.GetDifficulty ()) - 15);
		// The speed criterion is quadrupled and truncated: 2.6 gives 10.
		status.AddBaseSpeed ((int)(LevelManager.MonsterSpeedCriterion (floor, gameManager.saveData.GetDifficulty ()) * 4f));
		status.AddMaxHp (20);
		status.AddExperiencePoint (LevelManager.GetMonsterEX (floor));

		// Logs the stats after every Add call above has run.
		Debug.Log (string.Format ("{0} : attack {1}" + 
		                          " : defense : {2}" +
		                          " : speed {3}" +
		                          " : hp {4}",
		                          GetName (), status.GetBaseAttack (), status.GetBaseDefense (),
		                          status.GetBaseSpeed (), status.GetMaxHp ()));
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
		
		// パニック状態なら
		if (status.isPanic && path.Count > 0 && gameManager.HaveMonster (path [0].X, path [0].Y)) {
			// In panic the attack goes to the monster on the first path cell, not the hero.
			Monster monster = gameManager.GetMonster (path [0].X, path [0].Y);
			AttackTo (path [0], monster);
			
			return 3;
		}
		
		if (path.Count == 1) {
			// 主人公がすぐそばにいるなら攻撃する
			AttackTo (path [0]);
			return 3;
		} else if (isFounded && path.Count > 0 && !gameManager.HaveMonster (path [MovePathIndex].X, path [MovePathIndex].Y)) {
			// ウェアウルフ族の仕様
			if (path.Count > 1) {
				// 主人公が遠くにいるなら追跡する
				MoveTo (path [MovePathIndex]);
				
				// 目の前にいればアタック
				if (path.Count == 2) {
					// With two cells left it steps onto the first and strikes the cell after it in
					// the same turn, returning 3 as after any attack.
					AttackTo (path [MovePathIndex + 1]);
					MovePathIndex++;
					return 3;
				}

				// ２歩目が空いていればもう一歩進む
				if (!gameManager.HaveMonster (path [MovePathIndex + 1].X, path [MovePathIndex + 1].Y)) {
					// Second step: taken only when the cell after MovePathIndex holds no monster,
					// and MovePathIndex advances past the first.
					MoveTo (path [MovePathIndex + 1]);
					MovePathIndex++;					
				}
			}
			else {
				MoveTo (path [MovePathIndex]);
			}
			
			// マップに表示されていたら
			if (enemyRenderer.isVisible) {
				// 0.25 is returned when on screen and within four path cells after moving; other
				// chase outcomes return 0.
				if (IsVicinityOfHero ()) {
					return 0.25f;
				}
				
				return 0;
			}
			
			return 0;
		}
		else {
			MovePathIndex--;
		}
		
		return 0;
	}




	
	// 攻撃を受けた
	public override void Damage (float interval, int heroRotate, int heroAttack)
	{
		status.isSleeping = false;
		// Damage is attack minus base defense, at least 1: attack 10 against defense 12 gives 1.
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
			// 攻撃してきた側から見て敵が向いている方を取得する
			int monsterRotate = (int)transform.eulerAngles.y;
			
			// 差分を求める
			int rotate = (int)Mathf.DeltaAngle (monsterRotate, heroRotate);
			
			// DeltaAngle yields (-180, 180], so side hits arrive as 90 or -90; 0 and 180 share the
			// front clip, and other angles play no hit clip.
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
		// The three steps net a doubling: 10 becomes 40, 10, then 20, dealing 8 against defense
		// 12.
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
			PlayAnimationAfterIdle (interval, Anim_Hit_Front);
		}
	}
	
	private void PlayAnimationAfterIdle (float interval, string anim_name)
	{
		StartCoroutine (AfterIdle (interval, anim_name));
	}
	
	private IEnumerator AfterIdle (float interval, string anim_name)
	{
		// Waits interval seconds, plays the clip, then polls each frame and falls back to panic or
		// idle when it ends.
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
		// Death starts 0.25 s after the hit delay; experience is granted as the clip starts, and
		// the particle, Destroy and StopAllCoroutines follow when it ends.
		yield return new WaitForSeconds (interval + 0.25f);
		
		PlayAnimation (Anim_Die);
		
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
		
		if (gameManager != null && this != null && status != null) {
			gameManager.ShowDamageBar (this, status.GetMaxHp (), status.GetHp () + damage, damage);
			gameManager.gameUI.toast.ShowText (TextManager.DamegeMessage (GetName (), Mathf.Abs (damage)));
		}
	}
	
	
	// 攻撃する
	public override void Attack ()
	{
		// The attack clip waits walkSpeed seconds, the same value as the smoothing time of any
		// step made this turn, and the hero is hit with a 0.26 s interval.
		PlayAnimationAfterIdle (walkSpeed, Anim_Attack_Repeatedly);
		gameManager.hero.Damage (0.26f, status.GetBaseAttack (), status.GetBaseSpeed (), (int)transform.eulerAngles.y, GetName ());
	}
	
	// モンスターを攻撃する
	public override void Attack (Monster attackTarget)
	{
		PlayAnimationAfterIdle (walkSpeed, Anim_Attack_Repeatedly);
		attackTarget.Damage(0.26f, (int)transform.eulerAngles.y, status.GetBaseAttack ());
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
		int attack = 4;
		// Level 7 gives attack 4 + (int)3.5 = 7; defense is also 7 and HP 3 + 14 = 17.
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
			// Near means four path cells or fewer; a null path gives false.
			return path.Count <= 4 || path.Count == 0;
		}
		
		return false;
	}
}
