/*
 * Drives a dungeon monster of the Monster base type that slashes adjacent targets and throws a
 * knife at a hero standing a short way ahead. Turn runs once per game turn on the shared path
 * list, choosing a panic attack, a melee attack, a knife throw or a step, and returns a float to
 * its caller. Update moves the transform toward the target that Walk sets, and damage, hit
 * reactions and death play out through delayed coroutines. Compared with the smaller zombie, it
 * starts with more base HP and attack, does not heal while moving, and its magic damage depends on
 * the attack type.
 */
using System.Collections;
using UnityEngine;

public class Murderer : Monster
{
	// マーダラーのアニメーションを取りあず見えるものはステータスに組み込んどきました
	private const string Anim_Attack = "zombie_murderer_slash";
	private const string Anim_Die = "zombie_murderer_death";
	private const string Anim_Hit_Front = "zombie_murderer_get_hit_from_front";
	private const string Anim_Hit_Left = "zombie_murderer_get_hit_from_left";
	private const string Anim_Hit_Right = "zombie_murderer_get_hit_from_right";
	private const string Anim_Idle = "zombie_murderer_idle";
	private const string Anim_Roar = "zombie_murderer_roar";
	private const string Anim_Walk = "zombie_murderer_walk";     // 使用中
	private const string Anim_Run = "zombie_murderer_run";
	private const string Anim_Throw_Knife = "zombie_murderer_throw_knife";


    /// <summary>
    /// Used as the panic loop, reached from ToPanic and from AfterIdle when the panic flag is set.
    /// </summary>
    private const string Anim_Panic = "zombie_murderer_slash_loop";

    /// <summary>
    /// Returns a Japanese-locale name when the system language is Japanese, otherwise "Killer";
    /// used in the damage toast and in hero damage calls.
    /// </summary>
    public override string GetName()
	{
		return (Application.systemLanguage == SystemLanguage.Japanese) ? "キラリスト" : "Killer";
	}	

	private void Start()
	{
		status.SetType(DungeonObjectBuilder.Murderer);
		PlayAnimation(Anim_Idle);
	}

	private void Update()
	{

		if (isMove == true)
		{
			Vector3 beforePosition = transform.position;

            // The smoothing time is walkSpeed, so the slide takes about one step time and stops
            // when a frame produces no change.
            transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed * 1.0f);

            if (beforePosition == transform.position)
			{

				PlayAnimation(Anim_Idle);
				isMove = false;
				transform.position = moveTarget;
			}
		}
	}

	/// <summary>
	/// モンスター初期化
	/// </summary>
	/// <param name="floor">階層</param>
	public override void InitMonster(int floor, int[,] field, int w, int h)
	{
		PlayAnimation(Anim_Idle);

		// 4方向の内のどこかを向くようにしておく
		transform.rotation = Quaternion.Euler(0.0f, 90.0f * Random.Range(0, 4), 0.0f);


		this.field = field;

		// それぞれ難易度によって係数変動
		status.AddBaseAttack(LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 30);
		// Defense is MonsterAttackCriterion minus 110, so it can be negative, and a negative
		// defense increases the damage taken, since damage is attack minus defense.
		status.AddBaseDefense(LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty()) - 110);
		status.AddBaseSpeed((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty()) * 2.0f));
		status.AddMaxHp(300);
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

	public override float Turn()
	{
		// Runs before the death check so that path reflects the hero's current position for the
		// logic below.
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

		// 暴走している場合は仲間位置の敵がいるかフィールド上を確認し攻撃する.
		if ((status.isPanic == true) && (path.Count > 0) && (gameManager.HaveMonster(path[0].X, path[0].Y) == true))
		{
			// While panicked, a monster on the first path cell is attacked in place of the hero.
			Monster monster = gameManager.GetMonster(path[0].X, path[0].Y);
			AttackTo(path[0], monster);

			return 3.0f;
		}

        // One remaining path entry means the target is adjacent, so a melee attack is used instead
        // of a step.
        if (path.Count == 1) // 一歩手前
        {
            AttackTo(path[0]);
            return 3.0f;
        }


        // Unlike the zombie, a found monster with a single entry never gets here, since that case
        // returned above; no HP is healed on a step.
        if ((isFounded == true) && (path.Count > 0) && (gameManager.HaveMonster(path[MovePathIndex].X, path[MovePathIndex].Y) == false))
        {
            // The knife is considered only at path lengths 2 to 4, that is, close but not
            // adjacent.
            if ((path.Count >= 2) && (path.Count <= 4))
            {
                // Starting from the current move goal, up to four cells are probed straight ahead
                // along this facing.
                Vector3 anticipationTarget = moveTarget;
                for (int i = 0; i < 4; i++)
                {
                    anticipationTarget += transform.forward;
                    // Rounded x and z are compared so that small float drift in positions still
                    // matches whole grid cells.
                    if (Mathf.Round(gameManager.hero.GetMoveTarget().x) == Mathf.Round(anticipationTarget.x))
                    {
                        if (Mathf.Round(gameManager.hero.GetMoveTarget().z) == Mathf.Round(anticipationTarget.z))
                        {
                            // The delay grows with distance: path length 3 and a step time of 0.2
                            // give 0.6 seconds.
                            AttackKnife(path.Count * walkSpeed);
                            return 3.0f;
                        }
                    }
                }
            }

            // 移動
            MoveTo(path[MovePathIndex]);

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
		// Clamped to at least 1, so a hit always lowers HP.
		if (damage <= 0)
		{
			damage = 1;
		}

		// Started before the HP subtraction; its wait lets the bar show the reduced HP.
		StartCoroutine(ShowDamageBar(interval, damage));

		// ダメージを与える
		status.AddHp(-damage);
		if (status.GetHp() <= 0) // HPが0になった、つまりやられた
		{
			isDie = true;
			StartCoroutine(Die(interval));
		}
		else // ダメージモーションを行う
		{
			// 方向差分を計算し、それぞれのダメージを受けた時のモーションを再生
			int thisRotate = (int)transform.eulerAngles.y;
			// Signed difference in -180..180, so facing 90 with hero rotation 180 gives 90 and
			// plays the left-hit clip; other values play no hit clip.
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

	public override void MagicDamage(float interval, int heroAttack, int type)
	{
		// 眠っていたら起きる
		status.isSleeping = false;

        // Types 0 and 2 double the attack and any other type multiplies it by 1.25, truncated; 40
        // becomes 80 or 50.
        if((type == 0) || (type == 2))
            heroAttack = (int)(heroAttack * 2.0f);
        else
            heroAttack = (int)(heroAttack * 1.25f);

		// Uses the same defense subtraction and minimum of 1 as physical damage.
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

	private void PlayAnimationAfterIdle(float interval, string anim_name)
	{
		StartCoroutine(AfterIdle(interval, anim_name));
	}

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

		StopAllCoroutines();
	}

	private IEnumerator ShowDamageBar(float interval, int damage)
	{
		// １マス移動を待機
		yield return new WaitForSeconds(walkSpeed + interval);

		if ((gameManager != null) && (this != null) && (status != null))
		{
			gameManager.ShowDamageBar(this, status.GetMaxHp(), status.GetHp() + damage, damage);
			gameManager.gameUI.toast.ShowText(TextManager.DamegeMessage(GetName(), Mathf.Abs(damage)));
		}
	}

	/// <summary>
	/// 攻撃を行う
	/// </summary>
	public override void Attack()
	{
		// The slash clip starts after 0.5 seconds, and the target is told 1.0 second, so the hit
		// reaction follows the swing.
		float interval = 0.5f;

		PlayAnimationAfterIdle(interval, Anim_Attack);
		gameManager.hero.Damage(interval + 0.5f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)transform.eulerAngles.y, GetName());
	}

	/// <summary>
	/// モンスターを攻撃する
	/// </summary>
	public override void Attack(Monster attackTarget)
	{
		float interval = 0.5f;

		PlayAnimationAfterIdle(interval, Anim_Attack);
		attackTarget.Damage(interval + 0.5f, (int)transform.eulerAngles.y, status.GetBaseAttack());
	}

	/// <summary>
	/// Called from Turn once the hero's move target lies on one of the probed cells ahead.
	/// </summary>
	public void AttackKnife(float delay)
	{
		float interval = 0.5f;

		PlayAnimationAfterIdle(interval, Anim_Throw_Knife);
		// The throw clip starts after 0.5 seconds and the hit lands delay seconds after that, so
		// farther targets are hit later.
		gameManager.hero.Damage(interval + delay, status.GetBaseAttack(), status.GetBaseSpeed(), (int)transform.eulerAngles.y, GetName());
	}

	/// <summary>
	/// 移動を行う
	/// </summary>
	/// <param name="target">移動先.</param>
	public override void Walk(Vector3 target, float rotate)
	{
		moveTarget = target;
		transform.rotation = Quaternion.Euler(0, rotate, 0);
		// Plays the walk clip through AfterIdle, so once the clip stops the model returns to the
		// idle or panic loop. Update also switches to idle on arrival.
		PlayAnimationAfterIdle(0.0f, Anim_Walk);

		isMove = true;
	}

	/// <summary>
	/// Gets the attack with the level.
	/// </summary>
	/// <returns>The attack.</returns>
	/// <param name="level">Level.</param>
	public override int GetAttack(int level)
	{
		// Level 6 gives 4 + 3 = 7, because half the level is truncated.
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
		// Level 6 gives 3 + 12 = 15.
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
