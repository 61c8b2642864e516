/*
 * Runs a ghost monster through turns, movement, damage and death, with its own stats, a sleeping
 * clip and a directional rule for physical hits. Turn picks between attacking, stepping along the
 * refreshed path or waiting; Walk sets a target that Update eases toward each frame. Damage takes
 * no HP when the attacker's facing is exactly opposite the ghost's and plays a loop clip instead,
 * while MagicDamage always lands. Hit and attack clips run through AfterIdle, which restores the
 * panic or idle loop once they end.
 */
using UnityEngine;
using System.Collections;

public class MicroGhost : Monster {
	private const string Anim_Attack_Repeatedly = "ghost_attack_spin";
	private const string Anim_Bind = "ghost_bind";
	private const string Anim_Bite = "ghost_bite";
	private const string Anim_Die = "ghost_lower_below_floor";
	private const string Anim_Dizzy = "ghost_dizzy";
	private const string Anim_Hit_Front = "ghost_hit_front";
	private const string Anim_Hit_Left = "ghost_hit_left";
	private const string Anim_Hit_Right = "ghost_hit_right";
	private const string Anim_Idle = "ghost_idle_hover";
	private const string Anim_Land_On_Ground = "ghost_land_on_ground";
	private const string Anim_Laugh = "ghost_laugh";
	private const string Anim_Loop_Da_Loop = "ghost_loop_da_loop";
	private const string Anim_Panic = "ghost_panic";
	private const string Anim_Stirr_On_Ground = "ghost_stirr_on_ground";
	private const string Anim_Swoop_Down = "ghost_swoop_down";
	private const string Anim_Take_Off = "ghost_take_off";
	private const string Anim_Talk = "ghost_talk";
	private const string Anim_Sleep = "ghost_sleeping";

	public override string GetName() {
		return Application.systemLanguage == SystemLanguage.Japanese ? "O.B.K." : "Ghost";
	}
	
	/// <summary>
	/// Sets the status type before the first frame and starts the hovering idle clip.
	/// </summary>
	void Start() {
		status.SetType (DungeonObjectBuilder.MicroGhost);
		PlayAnimation (Anim_Idle);
	}
	
	void Update(){
		if (isMove) {
			Vector3 prev = transform.position;
			// Eases toward moveTarget using walkSpeed as smoothing time; when a frame no longer
			// changes the position, isMove is cleared and the transform lands exactly on the
			// target.
			transform.position = Vector3.SmoothDamp (transform.position, moveTarget, ref velocity, walkSpeed);
			
			if (prev == transform.position) {
				isMove = false;
				transform.position = moveTarget;
			}
		}
	}
	
	public override void InitMonster(int floor, int[,] field, int w, int h) {
		PlayAnimation (Anim_Idle);
		transform.rotation = Quaternion.Euler(0f, 90f * Random.Range(0, 4), 0f);
		this.field = field;
		// Attack is the defense criterion plus 8, defense the attack criterion minus 18, speed
		// three times the speed criterion truncated, and max HP a flat 40; the starting facing is
		// one of four right angles.
		status.AddBaseAttack (LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 8);
		status.AddBaseDefense (LevelManager.MonsterAttackCriterion (floor, gameManager.saveData.GetDifficulty()) - 18);
		status.AddBaseSpeed ((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty()) * 3));
		status.AddMaxHp (40);
		status.AddExperiencePoint (LevelManager.GetMonsterEX(floor));
		
		// Prints the resulting stats to the Unity console once per initialisation.
		UnityEngine.Debug.Log(string.Format("{0} : attack {1} : defense : {2} : speed {3} : hp {4}", GetName(), status.GetBaseAttack(), status.GetBaseDefense(), status.GetBaseSpeed(),  status.GetMaxHp()));
	}
	
	/// <summary>
	/// Refused with false while sleeping, leaving status untouched.
	/// </summary>
	public override bool ToPanic() {
		if (status.isSleeping) {
			return false;
		}
		PlayAnimation (Anim_Panic);
		status.isPanic = true;
		return true;
	}
	
	public override bool ToSleep() {
		// Unlike stopping, sleep switches to the dedicated sleeping clip.
		PlayAnimation (Anim_Sleep);
		status.isSleeping = true;
		return true;
	}
	
	public override bool ToStop() {
		PlayAnimation (Anim_Idle);
		status.isStop = true;
		return true;
	}
	
	public override float Turn() {
		// The path is refreshed before any check, and Recover runs before stop and sleep end the
		// turn early.
		UpdatePath (); // updatePath
		
		if (isDie) {
			return 0;
		}
		this.Recover ();
		if ((status.isStop == true) || (status.isSleeping == true) ) {
			return 0;
		}
		
		// isPaniかつが勇者に隣接している時
		if ( status.isPanic && path.Count > 0 && gameManager.HaveMonster (path [0].X, path [0].Y) ) {
			var monster = gameManager.GetMonster (path [0].X, path [0].Y);
			AttackTo (path [0], monster);
			return 3.0f;
		}
		// A single-entry path is attacked instead of walked; attack branches return 3.
		if (path.Count == 1) {
			AttackTo (path [0]);
			return 3.0f;
		}
		
		// 歩行ロジック
		if (isFounded && path.Count > 0 && gameManager.HaveMonster (path [MovePathIndex].X, path [MovePathIndex].Y) == false ) {
			// Runs only when the hero was found and the cell at MovePathIndex is free of monsters;
			// the return is 0.25 only when the ghost is on screen and IsVicinityOfHero holds,
			// otherwise 0.
			MoveTo (path [MovePathIndex]);
			if (enemyRenderer.isVisible ) {
				if (this.IsVicinityOfHero () ) {
					return 0.25f;
				} else {
					return 0;
				}
			}
			return 0f;
		} else {
			// 移動できなくなったらインデックスをさげる
			MovePathIndex = MovePathIndex - 1;
			return 0;
		}
	}
	public override void Damage(float interval, int heroRotate, int heroAttack) {
		status.isSleeping = false;
		// The facing difference is taken before damage because it decides whether damage applies:
		// at exactly 180 no HP is lost and no bar is shown. Otherwise damage is attack minus
		// defense, at least 1: attack 25 against defense 20 gives 5.
		var monsterRotate = (int)this.transform.eulerAngles.y;
		// a:manzana b:mikan の角度差をで求める
		int angle = (int)Mathf.DeltaAngle(monsterRotate, heroRotate);
		
		// もんすたーが、勇者の後方を向いている時
		if (angle != 180) {
			int damage = heroAttack - status.GetBaseDefense();
			if (damage <= 0) {
				damage = 1;
			}
			
			StartCoroutine (ShowDamageBar(interval, damage));
			status.AddHp (-damage);
		}
		
		// This check also runs for an ignored hit; HP is unchanged then, so it falls through to
		// the direction clips, where 180 plays the loop clip.
		if (status.GetHp () <= 0) {
			isDie = true;
			StartCoroutine (Die (interval));
		} else if (angle == 0) {
			PlayAnimationAfterIdle (interval, Anim_Hit_Front);
			// もんすたーが、勇者の前方を向いている時
		} else if (angle == 180) {
			PlayAnimationAfterIdle (interval, Anim_Loop_Da_Loop);
		} else if (angle == 270 || angle == -90) {
			// もんすたーが、勇者の左を向いている時
			PlayAnimationAfterIdle (interval, Anim_Hit_Right);
		} else if (angle == 90) {
			// もんすたーが、勇者の右を向いている時
			PlayAnimationAfterIdle (interval, Anim_Hit_Left);
		}
	}

	public override void MagicDamage(float interval, int heroAttack, int type) {
		status.isSleeping = false;
		// Magic ignores direction: the doubled attack minus defense, at least 1, always lands, so
		// attack 10 against defense 12 deals 8.
		heroAttack = (int)( heroAttack * 2.0f );
		int damage = heroAttack - status.GetBaseDefense();
		if (damage <= 0) {
			damage = 1;
		}
		
		StartCoroutine (ShowDamageBar(interval, damage));
		status.AddHp (-damage);
		if (status.GetHp () <= 0) {
			isDie = true;
			StartCoroutine (Die (interval));
		} else {
			PlayAnimationAfterIdle (interval, Anim_Hit_Front);
		}
	}
	
	void PlayAnimationAfterIdle (float interval, string anim_name) {
		StartCoroutine (AfterIdle (interval, anim_name));
	}
	
	/// <summary>
	/// After the delay the clip plays and is polled every frame; when it ends, panic or idle
	/// resumes depending on status.isPanic.
	/// </summary>
	IEnumerator AfterIdle (float interval, string anim_name) {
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
	
	/// <summary>
	/// The hero receives experience when the sinking clip starts; the sound, particle and Destroy
	/// follow only after it stops playing.
	/// </summary>
	IEnumerator Die (float interval) {
		yield return new WaitForSeconds (interval + 0.25f);
		PlayAnimation (Anim_Die);
		
		Hero hero = FindObjectOfType<Hero>();
		hero.AddExperiencePoint(status.GetExperiencePoint());
		while (true) {
			if (!IsPlayingAnimation (Anim_Die)) {
				SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
				Instantiate (dethParticle, transform.position, transform.rotation);
				Destroy (this.gameObject);
				break;
			}
			yield return null;
		}
		// Stops coroutines still pending on this component, such as queued hit clips or damage
		// bars.
		StopAllCoroutines ();
	}
	
	IEnumerator ShowDamageBar (float interval, int damage) {
		// Waits the move time plus the hit delay, then reports HP plus damage as the value before
		// the hit, since AddHp ran earlier; the null checks skip everything if the ghost was
		// destroyed meanwhile.
		yield return new WaitForSeconds (walkSpeed + interval);
		if (gameManager != null) {
			if (this != null) {
				if (status != null) {
					gameManager.ShowDamageBar (this, status.GetMaxHp (), status.GetHp () + damage, damage);
					gameManager.gameUI.toast.ShowText (TextManager.DamegeMessage (GetName(), Mathf.Abs(damage)));
				}
			}
		}
	}
	
	/**
	 * 監視対象の勇者に隣接状態の時、攻撃を行う
	 */
	public override void Attack() {
		PlayAnimationAfterIdle (0f, Anim_Attack_Repeatedly);
		// The spin clip starts at once; the hero's damage call gets a 0.25 second delay plus this
		// ghost's attack, speed, facing and name.
		gameManager.hero.Damage (0.25f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)this.transform.eulerAngles.y, GetName());
	}

	public override void Attack(Monster attackTarget) {
		PlayAnimationAfterIdle(0f, Anim_Attack_Repeatedly);

		// The target judges hit direction from this ghost's facing as if it were the hero's.
		attackTarget.Damage(0.25f, (int)this.transform.eulerAngles.y, status.GetBaseAttack());
	}
	
	/**
	 * target方向に向かい移動する
	 */
	public override void Walk(Vector3 target, float rotate) {
		// Only records the goal and facing; Update moves the transform over later frames.
		moveTarget = target;
		
		transform.rotation = Quaternion.Euler (0f, rotate, 0f);
		
		isMove = true;
	}
	
	/** レベルを指定して、攻撃力を取得する */
	public override int GetAttack(int level) {
		int baseValue = 4;
		// Level 4 gives 4 + 2 = 6; odd levels lose their half point to truncation.
		return baseValue + (int)(0.5f * level);
		
	}
	
	/** レベルを指定して、守備力を取得する */
	public override int GetDefense(int level) {
		int baseValue = 3;
		return baseValue + (int)(0.5f * level);
	}
	
	/** レベルを指定して、HPを取得する */
	public override int GetHp(int level) {
		int baseValue = 3;
		// Level 4 gives 3 + 8 = 11.
		return baseValue + (2 * level);
		
	}
	/** 近接範囲の時はtrueを返す　1マス先もある*/
	public override bool IsVicinityOfHero() {
		
		// 停止中はfalseを返す
		if ((status.isStop == true) || (status.isSleeping == true) ) {
			return false;
		}
		
		// A null path is never near; any path of at most 3 entries is.
		if ( path == null ) return false;
		// 近接している時、trueを返す
		return path.Count <= 3 || path.Count == 0;
	}
}
