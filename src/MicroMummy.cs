/*
 * Runs a mummy monster whose attacks come as a random burst of one to three hits a second apart
 * instead of a single blow. Turn refreshes the path and then attacks, steps or waits; Walk starts
 * the walk clip and sets a target that Update eases toward, switching back to idle on arrival.
 * Damage and MagicDamage take HP off at once, show the bar after a delay, and either start Die or
 * queue a hit clip through AfterIdle.
 */
using UnityEngine;
using System.Collections;

public class MicroMummy : Monster {
	private const string Anim_Attack_Repeatedly = "mummy_attack_repeatedly";
	private const string Anim_Bind = "mummy_bind";
	private const string Anim_Bite = "mummy_bite";
	private const string Anim_Die = "mummy_die";
	private const string Anim_Dizzy = "mummy_dizzy";
	private const string Anim_Hit_Front = "mummy_hit_front";
	private const string Anim_Hit_Left = "mummy_hit_left";
	private const string Anim_Hit_Right = "mummy_hit_right";
	private const string Anim_Idle = "mummy_idle2";
	private const string Anim_Land_On_Ground = "mummy_land_on_ground";
	private const string Anim_Laugh = "mummy_laugh";
	private const string Anim_Loop_Da_Loop = "mummy_loop_da_loop";
	private const string Anim_Panic = "mummy_panic";
	private const string Anim_Stirr_On_Ground = "mummy_stirr_on_ground";
	private const string Anim_Swoop_Down = "mummy_swoop_down";
	private const string Anim_Take_Off = "mummy_take_off";
	private const string Anim_Talk = "mummy_talk";
	private const string Anim_Walk = "mummy_walk";

	public override string GetName() {
		return Application.systemLanguage == SystemLanguage.Japanese ? "ミイラ取られ" : "Mummy Boy";
	}
	
	void Start() {
		status.SetType (DungeonObjectBuilder.MicroMummy);
		PlayAnimation (Anim_Idle);
	}
	
	void Update(){
		if (isMove) {
			Vector3 prev = transform.position;
			// Eases toward moveTarget with walkSpeed as smoothing time; when a frame no longer
			// moves it, the transform snaps to the target and the walk clip started in Walk is
			// replaced by idle.
			transform.position = Vector3.SmoothDamp (transform.position, moveTarget, ref velocity, walkSpeed);
			
			if (prev == transform.position) {
				isMove = false;
				transform.position = moveTarget;
				PlayAnimation (Anim_Idle);
			}
		}
	}
	
	public override void InitMonster(int floor, int[,] field, int w, int h) {
		PlayAnimation (Anim_Idle);
		transform.rotation = Quaternion.Euler(0f, 90f * Random.Range(0, 4), 0f);
		this.field = field;
		// Attack is the defense criterion plus 10, defense the attack criterion minus 40, speed
		// three times the speed criterion truncated, and max HP a flat 90.
		status.AddBaseAttack (LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 10);
		status.AddBaseDefense (LevelManager.MonsterAttackCriterion (floor, gameManager.saveData.GetDifficulty()) - 40);
		status.AddBaseSpeed ((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty()) * 3));
		status.AddMaxHp (90);
		status.AddExperiencePoint (LevelManager.GetMonsterEX(floor));
	}
	
	public override bool ToPanic() {
		// Returns false and changes nothing while the mummy sleeps.
		if (status.isSleeping) {
			return false;
		}
		PlayAnimation (Anim_Panic);
		status.isPanic = true;
		return true;
	}
	
	public override bool ToSleep() {
		// Sleeping uses the idle clip, the same as stopping.
		PlayAnimation (Anim_Idle);
		status.isSleeping = true;
		return true;
	}
	
	public override bool ToStop() {
		PlayAnimation (Anim_Idle);
		status.isStop = true;
		return true;
	}
	
	public override float Turn() {
		// Refresh the path, bail out if dead, run Recover, then skip the turn while stopped or
		// sleeping.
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
		// One path entry left means attacking through AttackTo; attack branches return 3.
		if (path.Count == 1) {
			AttackTo (path [0]);
			return 3.0f;
		}
		
		// 歩行ロジック
		if (isFounded && path.Count > 1 && gameManager.HaveMonster (path [MovePathIndex].X, path [MovePathIndex].Y) == false ) {
			// path.Count > 1 admits the same paths as > 0 would, since a one-entry path already
			// returned above. The return is 0.25 only when visible and IsVicinityOfHero holds.
			MoveTo (path [MovePathIndex]);
			if (enemyRenderer.isVisible ) {
				if (this.IsVicinityOfHero() ) {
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
		// Damage is attack minus defense, floored at 1: attack 15 against defense 20 still deals
		// 1.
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

	public override void MagicDamage(float interval, int heroAttack, int type) {
		status.isSleeping = false;
		// The doubled attack goes against defense: attack 7 against defense 10 gives 14 - 10 = 4.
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

	IEnumerator AfterIdle (float interval, string anim_name) {
		yield return new WaitForSeconds (interval);


		// Plays after the delay, then polling each frame restores panic or idle once the clip
		// ends.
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
	
	IEnumerator Die (float interval) {
		yield return new WaitForSeconds (interval + 0.25f);
		PlayAnimation (Anim_Die);

		// Experience is granted when the death clip begins; sound, particle and Destroy wait until
		// it ends.
		Hero hero = FindObjectOfType<Hero>();
		hero.AddExperiencePoint (status.GetExperiencePoint ());
		while (true) {
			if (!IsPlayingAnimation (Anim_Die)) {
				SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
				Instantiate (dethParticle, transform.position, transform.rotation);
				Destroy (this.gameObject);
				break;
			}
			yield return null;
		}
		StopAllCoroutines ();
	}
	
	IEnumerator ShowDamageBar (float interval, int damage) {
		// Reports HP plus damage as the pre-hit value, since AddHp ran before this wait, and skips
		// the bar if the mummy was destroyed during it.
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
		
		this.WaitForIdleToPlay(Anim_Idle, Anim_Attack_Repeatedly);
		// StartCoroutine runs RandomAttack up to its first yield at once, so the first hit lands
		// during this call.
		StartCoroutine (RandomAttack ());
	}

	public override void Attack(Monster attackTarget) {
		this.WaitForIdleToPlay(Anim_Idle, Anim_Attack_Repeatedly);
		StartCoroutine (RandomAttack (attackTarget));
	}

	IEnumerator RandomAttack() {
		// Random.Range(1, 4) on ints returns 1, 2 or 3. Each hit passes a delay of 0 to the hero's
		// Damage and is followed by a one-second wait, so three hits take three seconds, including
		// a final wait before idle resumes.
		var r = Random.Range(1, 4); // 1～3回の間　攻撃
		var interval = 1.0f;// 1秒間隔
		
		for (var i = 0; i < r; ++i) {
			gameManager.hero.Damage (0, status.GetBaseAttack(), status.GetBaseSpeed(), (int)this.transform.eulerAngles.y, GetName());
			yield return new WaitForSeconds(interval);
		}

		PlayAnimation(Anim_Idle);
	}

	IEnumerator RandomAttack(Monster attackTarget) {
		
		// Same burst against a monster; each hit calls the target's Damage, which itself starts a
		// damage bar and a hit clip or death.
		var r = Random.Range (1, 4); // 1～3回の間　攻撃
		var interval = 1.0f;// 1秒間隔
		
		for (var i = 0; i < r; ++i) {
			attackTarget.Damage(0, (int)this.transform.eulerAngles.y, status.GetBaseAttack());
			yield return new WaitForSeconds(interval);
		}
		
		PlayAnimation(Anim_Idle);
	}
	
	/**
	 * target方向に向かい移動する
	 */
	public override void Walk(Vector3 target, float rotate) {
		moveTarget = target;
		            
		transform.rotation = Quaternion.Euler (0f, rotate, 0f);
		// The walk clip plays until Update sees the move finish and switches to idle.
		PlayAnimation (Anim_Walk);
		isMove = true;
	}
	
	/** レベルを指定して、攻撃力を取得する */
	public override int GetAttack(int level) {
		int baseValue = 4;
		// Level 6 gives 4 + 3 = 7.
		return baseValue + (int)(0.5f * level);
		
	}
	
	/** レベルを指定して、守備力を取得する */
	public override int GetDefense(int level) {
		int baseValue = 3;
		// Level 6 gives 3 + 3 = 6.
		return baseValue + (int)(0.5f * level);
	}
	
	/** レベルを指定して、HPを取得する */
	public override int GetHp(int level) {
		int baseValue = 3;
		// Level 6 gives 3 + 12 = 15.
		return baseValue + (2 * level);
		
	}
	/** 近接範囲の時はtrueを返す　1マス先もある*/
	public override bool IsVicinityOfHero() {
		
		// 停止中はfalseを返す
		if ((status.isStop == true) || (status.isSleeping == true) ) {
			return false;
		}
		
		// Stopped or sleeping mummies are never near; otherwise any path of 0 to 3 entries counts.
		if ( path == null ) return false;
		// 近接している時、trueを返す
		return path.Count <= 3 || path.Count == 0;
	}
}
