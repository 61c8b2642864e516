/*
 * Drives one melee dungeon monster of the Monster base type. Each game turn, Turn decides from the
 * shared path list whether to attack, step, heal or wait, and returns a float to its caller.
 * Per-frame motion is in Update: Walk records a target, then SmoothDamp moves toward it until the
 * position stops changing. Damage and MagicDamage lower HP right away. Coroutines delay the hit
 * clip, the damage bar and the death sequence by the caller's interval, and AfterIdle returns the
 * model to the panic or idle loop once a one-shot clip ends.
 */
using System.Collections;
using UnityEngine;

public class MicroZombie : Monster
{
	// idle1, loop, stirr On ground, take off, land on ground, dizzy, roar, laugh, talk, bind,
	// attack repeatedly, bite, bite, hit front, hit left, hit right, death, swoop down, idle, panic, walk.
	private const string Anim_Attack_Repeatedly = "zombie_attack";
	private const string Anim_Bind = "zombie_bind";
	private const string Anim_Bite = "zombie_bite";
	private const string Anim_Die = "zombie_die";
	private const string Anim_Dizzy = "zombie_dizzy";
	private const string Anim_Hit_Front = "zombie_hit_front";
	private const string Anim_Hit_Left = "zombie_hit_left";
	private const string Anim_Hit_Right = "zombie_hit_right";
	private const string Anim_Idle = "zombie_idle1";
	private const string Anim_Land_On_Ground = "zombie_land_on_ground";
	private const string Anim_Laugh = "zombie_laugh";
	private const string Anim_Loop_Da_Loop = "zombie_loop_da_loop";
	private const string Anim_Panic = "zombie_panic";
	private const string Anim_Stirr_On_Ground = "zombie_stirr_on_ground";
	private const string Anim_Swoop_Down = "zombie_swoop_down";
	private const string Anim_Take_Off = "zombie_take_off";
	private const string Anim_Talk = "zombie_talk";
	private const string Anim_Walk = "zombie_walk";

	/// <summary>
	/// Returns a Japanese-locale name when the system language is Japanese, otherwise "Zack"; the
	/// damage toast and the hero's Damage call both use it.
	/// </summary>
	public override string GetName()
	{
		return (Application.systemLanguage == SystemLanguage.Japanese) ? "安西宗男" : "Zack";
	}	

	/// <summary>
	/// Registers this object's type on the shared status before the first idle clip plays.
	/// </summary>
	private void Start()
	{
		status.SetType(DungeonObjectBuilder.MicroZombie);
		PlayAnimation(Anim_Idle);
	}

	/// <summary>
	/// Each frame while isMove is set, eases the transform toward moveTarget, using walkSpeed as
	/// the SmoothDamp smoothing time.
	/// </summary>
	private void Update()
	{

		if (isMove == true)
		{
			Vector3 beforePosition = transform.position;

			transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed);

			// SmoothDamp approaches the target without reaching it exactly, so "no change since
			// last frame" marks arrival; the position then snaps to the exact target, and Walk can
			// start the next step.
			if (beforePosition == transform.position)
			{
				isMove = false;
				transform.position = moveTarget;

				PlayAnimation(Anim_Idle);
			}
		}
	}

	/// <summary>
	/// モンスター初期化
	/// </summary>
	/// <param name="floor">階層</param>
	public override void InitMonster(int floor, int[,] field, int w, int h)
	{
		// 待機モーションを再生開始
		PlayAnimation(Anim_Idle);

		// 4方向の内のどこかを向くようにしておく
		transform.rotation = Quaternion.Euler(0.0f, 90.0f * Random.Range(0, 4), 0.0f);

		this.field = field;

		// These calls add to the status values: attack gets MonsterDefenseCriterion plus 10,
		// defense gets MonsterAttackCriterion minus 30, and speed gets MonsterSpeedCriterion times
		// 1.5, truncated (a criterion of 7 gives 10).
		status.AddBaseAttack(LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 10);
		status.AddBaseDefense(LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty()) - 30);
		status.AddBaseSpeed((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty()) * 1.5f));
		status.AddMaxHp(80);
		status.AddExperiencePoint(LevelManager.GetMonsterEX(floor));
	}

	/// <summary>
	/// パニック状態にする
	/// </summary>
	/// <returns>パニック状態にできた</returns>
	public override bool ToPanic()
	{
		// 眠っている場合は無理
		if (status.isSleeping == true)
		{
			return false;
		}

		// Sleep blocks panic, but panic does not clear an existing stop flag.
		PlayAnimation(Anim_Panic);

		status.isPanic = true;
		return true;
	}

	/// <summary>
	/// 眠らせる
	/// </summary>
	/// <returns>眠らせることに成功したかどうか</returns>
	public override bool ToSleep()
	{
		// 待機モーションに
		PlayAnimation(Anim_Idle);

		// Always succeeds; the flag is cleared only by Damage or MagicDamage here.
		status.isSleeping = true;
		return true;
	}

	/// <summary>
	/// 停止させる
	/// </summary>
	/// <returns>成功したかどうか</returns>
	public override bool ToStop()
	{
		// 待機モーションに
		PlayAnimation(Anim_Idle);

		status.isStop = true;
		return true;
	}

	/// <summary>
	/// Returns 0 when dead, stopped, sleeping or stalled, 3 after any attack, and 0.25 only after a
	/// move made while visible and near the hero.
	/// </summary>
	public override float Turn()
	{
		// The path is refreshed before the death check, so path is current for IsVicinityOfHero
		// even on a turn that returns early.
		UpdatePath();

		if (isDie == true)
		{
			return 0.0f;
		}

		// 回復
		Recover();

		// 止まっているか眠っている場合は移動しない
		if ((status.isStop == true) || (status.isSleeping == true))
		{
			return 0.0f;
		}

		// 暴走している場合はpath[0]の位置に敵がいるかフィールド上を確認し攻撃する.
		if ((status.isPanic == true) && (path.Count > 0) && (gameManager.HaveMonster(path[0].X, path[0].Y) == true))
		{
			// In panic the first path cell is checked for another monster, and that monster is
			// attacked instead of the hero.
			Monster monster = gameManager.GetMonster(path[0].X, path[0].Y);
			AttackTo(path[0], monster);

			return 3.0f;
		}

		// A single remaining path entry means the target is adjacent, so the turn is spent
		// attacking that cell.
		if (path.Count == 1) // 一歩手前
		{
			AttackTo(path[0]);
			return 3.0f;
		}

		// Moves only when found, with at least two path entries and no monster on the next cell;
		// each move also heals a quarter of max HP, e.g. 80 max HP gives 20, truncated.
		if ((isFounded == true) && (path.Count > 1) && (isFounded == true) && (gameManager.HaveMonster(path[MovePathIndex].X, path[MovePathIndex].Y) == false))
		{
			// 移動
			MoveTo(path[MovePathIndex]);

            // HPを回復
            status.AddHp((int)(status.GetMaxHp() * 0.25f));

            // 画面内に入っていた場合のみ、鳴き声を出す
            if (enemyRenderer.isVisible == true)
            {
                // とりあえず足音の代わり
                if (IsVicinityOfHero() == true)
                {
                    return 0.25f;
                }
            }
        }
		else
		{
		    // When blocked or not found, the step index is decremented instead of moving.
		    MovePathIndex--;
		}
        // Also reached after a move that is off-screen or not near the hero.
        return 0.0f;
	}

	/// <summary>
	/// ダメージを受けた
	/// </summary>
	/// <param name="heroRotate">攻撃してきたキャラの向いている方向.</param>
	public override void Damage(float interval, int heroRotate, int heroAttack)
	{
		// 眠っていたら起きる
		status.isSleeping = false;

		// ダメージを算出（攻撃力-堅さ）
		int damage = heroAttack - status.GetBaseDefense();
		// At least 1 damage is always dealt, e.g. attack 5 against defense 12 still gives 1.
		if (damage <= 0)
		{
			damage = 1;
		}

		// Starts before HP is reduced; the coroutine yields immediately, so the bar reads HP after
		// the subtraction below.
		StartCoroutine(ShowDamageBar(interval, damage));

		// ダメージを与える
		status.AddHp(-damage);
		// isDie is set at once so that the next Turn returns 0 while the death coroutine is still
		// waiting.
		if (status.GetHp() <= 0) // HPが0になった、つまりやられた
		{
			isDie = true;
			StartCoroutine(Die(interval));
		}
		else // ダメージモーションを行う
		{
			// 方向差分を計算し、それぞれのダメージを受けた時のモーションを再生
			int thisRotate = (int)transform.eulerAngles.y;
			// DeltaAngle yields the signed difference in -180..180; facing 0 and hero rotation 90
			// gives 90, which plays the left-hit clip. Other differences play no hit clip.
			int rotateSetting = (int)Mathf.DeltaAngle(thisRotate, heroRotate);
			if (rotateSetting == 0) // 前
			{
				PlayAnimationAfterIdle(interval, Anim_Hit_Front);
			}
			else if (rotateSetting == 180) // 後ろ
			{
				PlayAnimationAfterIdle(interval, Anim_Hit_Front);
			}
			else if ((rotateSetting == 270) || (rotateSetting == -90)) // 右
			{
				PlayAnimationAfterIdle(interval, Anim_Hit_Right);
			}
			else if (rotateSetting == 90) // 左
			{
				PlayAnimationAfterIdle(interval, Anim_Hit_Left);
			}
		}
	}

	/// <summary>
	/// The type argument is not read; magic damage uses only the attack scaling below.
	/// </summary>
	public override void MagicDamage(float interval, int heroAttack, int type)
	{
		// 眠っていたら起きる
		status.isSleeping = false;

		// Net effect is doubling with truncation at each step: 7 becomes 28, then 7, then 14.
		heroAttack = (int)(heroAttack * 4.0f);
		heroAttack = (int)(heroAttack * 0.25f);
        heroAttack = (int)(heroAttack * 2.0f);

        int damage = heroAttack - status.GetBaseDefense();
		if (damage <= 0)
		{
			damage = 1;
		}
		StartCoroutine(ShowDamageBar(interval, damage));

		status.AddHp(-damage);
		if (status.GetHp() <= 0) // HPが0になった、つまりやられた
		{
			isDie = true;
			StartCoroutine(Die(interval));
		}
		else
		{
			PlayAnimationAfterIdle(interval, Anim_Hit_Front);
		}
	}

	/// <summary>
	/// Starts the clip after interval seconds without blocking the caller.
	/// </summary>
	private void PlayAnimationAfterIdle(float interval, string anim_name)
	{
		StartCoroutine(AfterIdle(interval, anim_name));
	}

	/// <summary>
	/// Polls once per frame until the named clip stops, then resumes the panic loop if panicked,
	/// otherwise idle.
	/// </summary>
	private IEnumerator AfterIdle(float interval, string anim_name)
	{
		yield return new WaitForSeconds(interval);
		PlayAnimation(anim_name);

		// モーションが終了するまで待機
		while (true)
		{
			if (IsPlayingAnimation(anim_name) == false)
			{
				if (status.isPanic == true)
				{
					PlayAnimation(Anim_Panic);
				}
				else
				{
					PlayAnimation(Anim_Idle);
				}
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// 死亡
	/// </summary>
	private IEnumerator Die(float interval)
	{
		// ダメージモーションが再生し終わるまで少し待機する（適当）
		yield return new WaitForSeconds(interval + 0.25f);

		// 再生開始
		PlayAnimation(Anim_Die);

		// Experience goes to the first Hero found in the scene when the death clip begins, not
		// when the object is removed.
		Hero hero = FindObjectOfType<Hero>();
		hero.AddExperiencePoint(status.GetExperiencePoint());

		// モーションが終了するまで待機
		while (true)
		{
			if (IsPlayingAnimation(Anim_Die) == false)
			{
				// 死亡音再生
				SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
				Instantiate(dethParticle, transform.position, transform.rotation);
				Destroy(this.gameObject);
				break;
			}
			yield return null;
		}

		// Reached after Destroy has been requested, ending any hit or damage-bar coroutines still
		// pending on this object.
		StopAllCoroutines();
	}

	/// <summary>
	/// Waits one step time plus the hit interval, so the bar appears after the attacker's move and
	/// delay.
	/// </summary>
	private IEnumerator ShowDamageBar(float interval, int damage)
	{
		// １マス移動を待機
		yield return new WaitForSeconds(walkSpeed + interval);

		// The this check uses Unity's destroyed-object equality, skipping the bar if the monster
		// was already removed.
		if ((gameManager != null) && (this != null) && (status != null))
		{
			// Adding damage back gives the HP before the hit, e.g. 80 max, now 60, damage 20, so
			// the bar is drawn from 80 down by 20.
			gameManager.ShowDamageBar(this, status.GetMaxHp(), status.GetHp() + damage, damage);
			gameManager.gameUI.toast.ShowText(TextManager.DamegeMessage(GetName(), Mathf.Abs(damage)));
		}
	}

	/// <summary>
	/// 攻撃を行う
	/// </summary>
	public override void Attack()
	{
		// The clip starts on the next frame, while the hero's damage is passed a 0.25 second
		// interval for its own reaction.
		PlayAnimationAfterIdle(0.0f, Anim_Attack_Repeatedly);

		// Passes attack, speed, this facing and the display name; the facing feeds the hero's
		// directional hit logic.
		gameManager.hero.Damage(0.25f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)transform.eulerAngles.y, GetName());
	}

	/// <summary>
	/// モンスターを攻撃する
	/// </summary>
	public override void Attack(Monster attackTarget)
	{
		PlayAnimationAfterIdle(0.0f, Anim_Attack_Repeatedly);

		attackTarget.Damage(0.25f, (int)transform.eulerAngles.y, status.GetBaseAttack());
	}

	/// <summary>
	/// 移動を行う
	/// </summary>
	/// <param name="target">移動先.</param>
	public override void Walk(Vector3 target, float rotate)
	{
		// Only records the goal and facing; Update performs the actual motion over following
		// frames.
		moveTarget = target;
		transform.rotation = Quaternion.Euler(0, rotate, 0);

		PlayAnimation(Anim_Walk);

		isMove = true;
	}

	/// <summary>
	/// Gets the attack with the level.
	/// </summary>
	/// <returns>The attack.</returns>
	/// <param name="level">Level.</param>
	public override int GetAttack(int level)
	{
		// Level 5 gives 4 + 2 = 6, because half the level is truncated.
		int attack = 4;
		return attack + (int)(0.5f * level);
	}

	/// <summary>
	/// Gets the defense.
	/// </summary>
	/// <returns>The defense.</returns>
	/// <param name="level">Level.</param>
	public override int GetDefense(int level)
	{
		int defense = 3;
		return defense + (int)(0.5f * level);
	}

	/// <summary>
	/// Gets the hp.
	/// </summary>
	/// <returns>The hp.</returns>
	/// <param name="level">Level.</param>
	public override int GetHp(int level)
	{
		// Level 5 gives 3 + 10 = 13.
		int hp = 3;
		return hp + 2 * level;
	}

	/// <summary>
	/// モンスターがいる階層にプレイヤーがいるか、いる場合はプレイヤーの近くにいるか
	/// </summary>
	/// <returns><c>true</c>, if vicinity of hero was ised, <c>false</c> otherwise.</returns>
	public override bool IsVicinityOfHero()
	{
		if ((status.isStop == true) || (status.isSleeping == true))
		{
			return false;
		}

		// True for any path of three or fewer entries, including an empty one; a null path yields
		// false.
		if ((path != null) && (path.Count <= 3 || path.Count == 0))
		{
			return true;
		}

		return false;
	}
}
