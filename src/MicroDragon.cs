/*
 * Drives a small dragon monster through the turn-based dungeon. Turn decides, for one turn,
 * whether to attack a neighbour, step along the refreshed path or wait, and returns 3 after an
 * attack, 0.25 after a visible move near the hero and 0 otherwise. Walk only records a goal and
 * raises isMove; Update then eases the transform there frame by frame. Damage and MagicDamage take
 * HP off at once, start a delayed damage bar, and then either start Die or queue a hit clip
 * through AfterIdle, which falls back to the panic or idle loop when the clip ends.
 */
using UnityEngine;
using System.Collections;

public class MicroDragon : Monster {
	private const string Anim_Attack_Repeatedly = "dragon_attack_repeatedly";
	private const string Anim_Bind = "dragon_bind";
	private const string Anim_Bite = "dragon_bite";
	private const string Anim_Die = "dragon_die";
	private const string Anim_Dizzy = "dragon_dizzy";
	private const string Anim_Hit_Front = "dragon_hit_front";
	private const string Anim_Hit_Left = "dragon_hit_left";
	private const string Anim_Hit_Right = "dragon_hit_right";
	private const string Anim_Idle = "dragon_idle";
	private const string Anim_Land_On_Ground = "dragon_land_on_ground";
	private const string Anim_Laugh = "dragon_laugh";
	private const string Anim_Loop_Da_Loop = "dragon_loop_da_loop";
	private const string Anim_Panic = "dragon_panic";
	private const string Anim_Stirr_On_Ground = "dragon_stirr_on_ground";
	private const string Anim_Swoop_Down = "dragon_swoop_down";
	private const string Anim_Take_Off = "dragon_take_off";
	private const string Anim_Talk = "dragon_talk";

	public override string GetName() {
		return Application.systemLanguage == SystemLanguage.Japanese ? "プチドラゴン" : "Mini Dragon";
	}

	/// <summary>
	/// Tags the status with this monster's builder type before the first frame and starts the idle
	/// loop.
	/// </summary>
	void Start() {
		status.SetType (DungeonObjectBuilder.MicroDragon);
		PlayAnimation (Anim_Idle);
	}

	/// <summary>
	/// SmoothDamp eases toward moveTarget with walkSpeed as the smoothing time; once a frame leaves
	/// the position unchanged, the move counts as finished and the transform is snapped exactly
	/// onto the target.
	/// </summary>
	void Update(){
		if (isMove) {
			Vector3 prev = transform.position;
			transform.position = Vector3.SmoothDamp (transform.position, moveTarget, ref velocity, walkSpeed);

			if (prev == transform.position) {
				isMove = false;
				transform.position = moveTarget;
			}
		}
	}

	/// <summary>
	/// Stats come from the floor- and difficulty-based criteria with fixed offsets: attack gets the
	/// defense criterion plus 2, defense the attack criterion minus 5, speed twice the speed
	/// criterion truncated to int, and max HP a flat 7. Random.Range(0, 4) on ints yields 0 to 3,
	/// so the starting facing is 0, 90, 180 or 270 degrees.
	/// </summary>
	public override void InitMonster(int floor, int[,] field, int w, int h) {
		PlayAnimation (Anim_Idle);
		transform.rotation = Quaternion.Euler(0f, 90f * Random.Range(0, 4), 0f);
		this.field = field;
		status.AddBaseAttack (LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 2);
		status.AddBaseDefense (LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty()) - 5);
		status.AddBaseSpeed ((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty()) * 2));
		status.AddMaxHp (7);
		status.AddExperiencePoint (LevelManager.GetMonsterEX(floor));
	}

	/// <summary>
	/// A sleeping monster cannot panic; the caller gets false and nothing changes.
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
		PlayAnimation (Anim_Idle);
		status.isSleeping = true;
		return true;
	}

	public override bool ToStop() {
		PlayAnimation (Anim_Idle);
		status.isStop = true;
		return true;
	}

	/// <summary>
	/// Order matters: the path is refreshed first, a dead monster then stops, and Recover runs
	/// before the stop and sleep check, so a stopped or sleeping monster still recovers before
	/// skipping its turn.
	/// </summary>
	public override float Turn() {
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
			// Whatever monster stands on the first step is attacked instead of moving.
			var monster = gameManager.GetMonster (path [0].X, path [0].Y);
			AttackTo (path [0], monster);
			return 3.0f;
		}
		// A path of exactly one entry is attacked through AttackTo instead of walked; both attack
		// branches return 3.
		if (path.Count == 1) {
			AttackTo (path [0]);
			return 3.0f;
		}

		// 歩行ロジック
		if (isFounded && path.Count > 0 && gameManager.HaveMonster (path [MovePathIndex].X, path [MovePathIndex].Y) == false ) {
			// Reached only when the hero has been found and the cell at MovePathIndex holds no
			// monster; because a one-entry path returned above, any path here has at least two
			// entries.
			MoveTo (path [MovePathIndex]);
			if (enemyRenderer.isVisible ) {
				if (this.IsVicinityOfHero () ) {
					return 0.25f;
				} else {
					return 0;
				}
			}
			return 0;
		} else {
			// 移動できなくなったらインデックスをさげる
			MovePathIndex = MovePathIndex - 1;
			return 0;
		}
	}
	/// <summary>
	/// Physical damage is attack minus base defense, clamped to at least 1: attack 10 against
	/// defense 12 gives -2, which becomes 1. Any hit also wakes a sleeping monster.
	/// </summary>
	public override void Damage(float interval, int heroRotate, int heroAttack) {
		status.isSleeping = false;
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
			// Mathf.DeltaAngle gives -180 to 180, so a facing difference of 0 or 180 plays the
			// front hit, -90 the right hit and 90 the left hit; any other value plays no hit clip.
			var monsterRotate = (int)this.transform.eulerAngles.y;
			// a:manzana b:mikan の角度差をで求める
			int angle = (int)Mathf.DeltaAngle(monsterRotate, heroRotate);
			
			// もんすたーが、勇者の後方を向いている時
			if (angle == 0) {
				PlayAnimationAfterIdle (interval, Anim_Hit_Front);
				// もんすたーが、勇者の前方を向いている時
			} else if (angle == 180) {
				PlayAnimationAfterIdle (interval, Anim_Hit_Front);
			} else if (angle == 270 || angle == -90) {
				// もんすたーが、勇者の左を向いている時
				PlayAnimationAfterIdle (interval, Anim_Hit_Right);
			} else if (angle == 90) {
				// もんすたーが、勇者の右を向いている時
				PlayAnimationAfterIdle (interval, Anim_Hit_Left);
			}
		}
	}

	/// <summary>
	/// Magic doubles the attack before defense is subtracted: attack 6 against defense 4 gives 12 -
	/// 4 = 8, again never below 1, and a survivor always plays the front hit whatever the
	/// direction.
	/// </summary>
	public override void MagicDamage(float interval, int heroAttack, int type) {
		status.isSleeping = false;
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
	/// Waits interval seconds, plays the clip, then polls once per frame until it stops playing,
	/// and only then returns to the panic clip if status.isPanic is set or to idle otherwise.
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
	/// Experience goes to the Hero found in the scene as soon as the death clip starts, not when it
	/// ends; once the clip stops, the sound and particle are spawned and the GameObject is
	/// destroyed.
	/// </summary>
	IEnumerator Die (float interval) {
		yield return new WaitForSeconds (interval + 0.25f);
		PlayAnimation (Anim_Die);

		Hero hero = FindObjectOfType<Hero>();
		hero.AddExperiencePoint (status.GetExperiencePoint ());
		while (true) {
			if (!IsPlayingAnimation (Anim_Die)) {
				SoundManager.PlaySE (SoundManager.SE.MONSTER_DIE);
				Instantiate (dethParticle, transform.position, transform.rotation);
				Destroy (this.gameObject);
				break;
			}
			yield return null;
		}
		StopAllCoroutines ();
	}
	
	/// <summary>
	/// HP plus damage is passed as the pre-hit value because AddHp already ran before this wait.
	/// Unity's overloaded this != null turns false if the object was destroyed meanwhile, which
	/// skips the bar.
	/// </summary>
	IEnumerator ShowDamageBar (float interval, int damage) {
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
		// The attack clip starts with no delay, while the hero is damaged with a 0.25 second delay
		// argument, this monster's attack, speed, facing and name.
		PlayAnimationAfterIdle (0f, Anim_Attack_Repeatedly);
		gameManager.hero.Damage (0.25f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)this.transform.eulerAngles.y, GetName());
	}

	public override void Attack(Monster attackTarget) {
		PlayAnimationAfterIdle(0f, Anim_Attack_Repeatedly);

		// The target's own Damage runs with this monster's facing standing in for the hero's
		// rotation in its direction check.
		attackTarget.Damage(0.25f, (int)this.transform.eulerAngles.y, status.GetBaseAttack());
	}

	/**
	 * target方向に向かい移動する
	 */
	public override void Walk(Vector3 target, float rotate) {
		moveTarget = target;
	
		transform.rotation = Quaternion.Euler (0f, rotate, 0f);
			
		isMove = true;
	}
	
	/** レベルを指定して、攻撃力を取得する */
	public override int GetAttack(int level) {
		// Half a level is added, truncated: level 5 gives 4 + 2 = 6.
		int baseValue = 4;
		return baseValue + (int)(0.5f * level);
		
	}
	
	/** レベルを指定して、守備力を取得する */
	public override int GetDefense(int level) {
		// Same half-level growth from 3: level 5 gives 5.
		int baseValue = 3;
		return baseValue + (int)(0.5f * level);
	}
	
	/** レベルを指定して、HPを取得する */
	public override int GetHp(int level) {
		int baseValue = 3;
		// Two HP per level from 3: level 5 gives 13.
		return baseValue + (2 * level);
		
	}
	/** 近接範囲の時はtrueを返す　1マス先もある*/
	public override bool IsVicinityOfHero() {
		
		// 停止中はfalseを返す
		if ((status.isStop == true) || (status.isSleeping == true) ) {
			return false;
		}
		
		// Any path of 0 to 3 entries counts as near the hero.
		if ( path == null ) return false;
		// 近接している時、trueを返す
		return path.Count <= 3 || path.Count == 0;
	}
}
