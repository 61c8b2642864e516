/*
 * Runs a dungeon monster that stays hidden and inactive until its path to the hero has exactly
 * three entries, then surfaces with a ground-spawn animation. Each turn, Turn refreshes the path
 * and recovers, then attacks, steps along the path or lowers the move index, and returns a delay.
 * Damage and MagicDamage subtract defense from the attack, with a floor of one, and start
 * coroutines that show the damage bar later and return the animation to idle or panic. Death waits
 * out its delay, grants experience, and destroys the object once the Die animation ends.
 */
using System.Collections;
using UnityEngine;

public class Demon : Monster
{
	const string Anim_Attack = "Attack";
	const string Anim_Block = "Block";
	const string Anim_Die = "Die";
	const string Anim_Hit_Front = "Get_Hit_Front";
	const string Anim_Hit_Left = "Get_Hit_Left";
	const string Anim_Hit_Right = "Get_Hit_Right";
	const string Anim_Idle = "Idle";
	const string Anim_Panic = "Panic";
	const string Anim_Talk = "Talk";
	const string Anim_Searching = "Searching";
	const string Anim_Roar = "Roar";
	const string Anim_Ground_Spawn = "Ground_Spawn";

	/// <summary>
	/// While true, Turn keeps the object deactivated and IsDie reports the monster as dead.
	/// </summary>
	bool isHide = true;

	public override string GetName()
	{
		return Application.systemLanguage == SystemLanguage.Japanese ? "ジョニー" : "Johnny";
	}

	void Start()
	{
		status.SetType(DungeonObjectBuilder.MicroDemon);
	}

	void Update()
	{
		if (isMove) {
			var before = transform.position;
			// SmoothDamp uses walkSpeed as its smoothing time; once a frame brings no change, the
			// position snaps to moveTarget and movement stops.
			transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed);
			if (before == transform.position) {
				isMove = false;
				transform.position = moveTarget;
			}
		}
	}

	public override void InitMonster(int floor, int[,] field, int w, int h)
	{
		PlayAnimation(Anim_Idle);
		// Random.Range with int bounds excludes 4, so the facing is 0, 90, 180 or 270 degrees.
		transform.rotation = Quaternion.Euler(0, 90 * Random.Range(0, 4), 0);
		this.field = field;
		status.AddBaseAttack( LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty() ) + 50 );
		status.AddBaseDefense( LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty() ) - 60 );
		status.AddBaseSpeed( (int)( LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty() ) * 2.0f ) );
		status.AddMaxHp(180);
		status.AddExperiencePoint( LevelManager.GetMonsterEX(floor) );
	}

	public override bool ToPanic()
	{
		if (status.isSleeping) {
			return false;
		}
		PlayAnimation(Anim_Panic);
		status.isPanic = true;
		return true;
	}

	public override bool ToSleep()
	{
		PlayAnimation(Anim_Idle);
		status.isSleeping = true;
		return true;
	}

	public override bool ToStop()
	{
		PlayAnimation(Anim_Idle);
		status.isStop = true;
		return true;
	}

	public override float Turn()
	{
		UpdatePath();

		if (isDie) {
			return 0f;
		}

		Recover();

		if (status.isStop || status.isSleeping) {
			return 0f;
		}

		if (isHide) {
			gameObject.SetActive(false);

			// Only a path of exactly three entries makes the monster surface; on any other count
			// it stays hidden and the turn costs nothing.
			if (path.Count > 2 && path.Count < 4) {
				isHide = false;
				gameObject.SetActive(true);
				PlayAnimationAfterIdle(0f, Anim_Ground_Spawn);
			}
			return 0f;
		}

		// A panicking monster attacks whatever monster occupies the first path cell instead of
		// moving.
		if (status.isPanic && path.Count > 0 && gameManager.HaveMonster(path[0].X, path[0].Y)) {
			var target = gameManager.GetMonster(path[0].X, path[0].Y);
			AttackTo(path[0], target);
			return 3f;
		}

		if (path.Count == 1) {
			AttackTo(path[0]);
			return 3f;
		}

		// The move happens only if the cell at MovePathIndex is free; the 0.25 delay lets the step
		// be seen when the monster is on screen and near the hero.
		if (isFounded && path.Count > 0 && !gameManager.HaveMonster(path[MovePathIndex].X, path[MovePathIndex].Y)) {
			MoveTo(path[MovePathIndex]);
			if (enemyRenderer.isVisible) {
				if (IsVicinityOfHero()) {
					return 0.25f;
				} else {
					return 0f;
				}
			} else {
				return 0f;
			}
		}

		MovePathIndex--;

		return 0f;
	}

	public override void Damage(float interval, int heroRotate, int heroAttack)
	{
		status.isSleeping = false;
		int monsterRotate = (int)transform.eulerAngles.y;
		// DeltaAngle gives a value from -180 to 180; 180 means the two face opposite ways, and
		// then half of the hits are blocked with no damage.
		int diff = (int)Mathf.DeltaAngle(monsterRotate, heroRotate);
		if (diff == 180 && Random.Range(0,2) == 0) {
			PlayAnimationAfterIdle(interval, Anim_Block);
			return;
		}

		// For example, an attack of 20 against a defense of 25 gives -5, which is raised to 1.
		int damage = heroAttack - status.GetBaseDefense();
		if (damage <= 0) {
			damage = 1;
		}
		StartCoroutine(ShowDamageBar(interval, damage));
		status.AddHp(-damage);
		if (status.GetHp() <= 0) {
			isDie = true;
			StartCoroutine(Die(interval));
		} else {
			// Angles that are not multiples of 90 match no branch, so no hit animation plays.
			if (diff == 0) {
				PlayAnimationAfterIdle(interval, Anim_Hit_Front);
			}

			else if (diff == 180) {
				PlayAnimationAfterIdle(interval, Anim_Hit_Front);
			}

			else if (diff == 270 || diff == -90) {
				PlayAnimationAfterIdle(interval, Anim_Hit_Right);
			}

			else if (diff == 90) {
				PlayAnimationAfterIdle(interval, Anim_Hit_Left);
			}
		}
	}

	public override void MagicDamage(float interval, int heroAttack, int type)
	{
		status.isSleeping = false;
		// Type 1 multiplies the attack by 2.5 and type 2 by 2; other types leave it unchanged. For
		// example, 30 with type 1 becomes 75 before defense is subtracted.
		if (type == 1) {
			heroAttack = (int)(heroAttack * 2.5f);
		}
		if (type == 0) {
			heroAttack = (int)(heroAttack * 1.0f);
		}
		if (type == 2) {
			heroAttack = (int)(heroAttack * 2.0f);
		}
		int damage = heroAttack - status.GetBaseDefense();
		if (damage <= 0) {
			damage = 1;
		}
		StartCoroutine(ShowDamageBar(interval, damage));
		status.AddHp(-damage);
		if (status.GetHp() <= 0) {
			isDie = true;
			StartCoroutine(Die(interval));
		} else {
			PlayAnimationAfterIdle(interval, Anim_Hit_Front);
		}
	}

	void PlayAnimationAfterIdle(float interval, string anim_name)
	{
		StartCoroutine(AfterIdle(interval, anim_name));
	}

	IEnumerator AfterIdle(float interval, string anim_name)
	{
		yield return new WaitForSeconds(interval);
		PlayAnimation(anim_name);
		// Polls once per frame until the requested animation ends, then falls back to the panic or
		// idle animation.
		while(true) {
			if (!IsPlayingAnimation(anim_name)) {
				if (status.isPanic) {
					PlayAnimation(Anim_Panic);
				} else {
					PlayAnimation(Anim_Idle);
				}
				break;
			}
			yield return null;
		}
	}

	IEnumerator Die(float interval)
	{
		// The extra 0.25 seconds lets the hit's damage bar and message come before the death
		// animation. Experience is granted as soon as that animation starts.
		yield return new WaitForSeconds(interval + 0.25f);

		PlayAnimation(Anim_Die);
		var hero = FindObjectOfType<Hero>();
		hero.AddExperiencePoint(status.GetExperiencePoint());
		while(true) {
			if (!IsPlayingAnimation(Anim_Die)) {
				SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
				Instantiate(dethParticle, transform.position, transform.rotation);
				Destroy(gameObject);
				break;
			}
			yield return null;
		}
		StopAllCoroutines();
	}

	IEnumerator ShowDamageBar(float interval, int damage)
	{
		// Adding the damage back to the current HP rebuilds the value from before the hit for the
		// bar. The null checks cover an object that has been destroyed during the wait.
		yield return new WaitForSeconds(walkSpeed + interval);
		if( gameManager != null && this != null && status != null ){
			gameManager.ShowDamageBar(this, status.GetMaxHp(), status.GetHp() + damage, damage);
			gameManager.gameUI.toast.ShowText(TextManager.DamegeMessage(this.GetName(), Mathf.Abs(damage)));
		}
	}

	public override void Attack()
	{
		PlayAnimationAfterIdle(0f, Anim_Attack);
		// The hero is passed this monster's facing and name, plus a 0.25 second delay.
		gameManager.hero.Damage(0.25f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)transform.eulerAngles.y, GetName());
	}

	public override void Attack(Monster attackTarget)
	{
		PlayAnimationAfterIdle(0f, Anim_Attack);
		attackTarget.Damage(0.25f, (int)transform.eulerAngles.y, status.GetBaseAttack());
	}

	public override void Walk(Vector3 target, float rotate)
	{
		moveTarget = target;
		transform.rotation = Quaternion.Euler(0, rotate, 0);
		isMove = true;
	}

	public override int GetAttack(int level)
	{
		int attack = 4;
		// At level 5 this gives 4 + 2 = 6.
		return attack + (int)(0.5f * level);
	}

	public override int GetDefense(int level)
	{
		int defense = 3;
		return defense + (int)(0.5f * level);
	}

	public override int GetHp(int level)
	{
		int hp = 3;
		// At level 5 this gives 3 + 10 = 13.
		return hp + 2 * level;
	}

	public override bool IsVicinityOfHero()
	{
		if (status.isStop || status.isSleeping) {
			return false;
		}
		if (path != null) {
			// A path of three or fewer entries counts as near the hero.
			return path.Count <= 3 || path.Count == 0;
		} else {
			return false;
		}
	}

	public override bool IsDie()
	{
		return isDie || isHide;
	}
}
