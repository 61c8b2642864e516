/*
 * Runs the king zombie enemy with the same turn, move, hit and death flow as the fat zombie.
 * InitMonster seeds its stats from the floor and difficulty. Turn picks an attack or a path step,
 * and Update eases the model toward the cell set by Walk. Damage lowers HP at once, while
 * coroutines delay the damage bar, the hurt clip and death by the caller's interval. Die grants
 * experience when its clip starts and removes the object when the clip ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class King : Monster {
    private const string
	Anim_Attack = "zombie_king_pickup_n_eat",
	Anim_Die = "zombie_king_die",
	Anim_Hit_Front = "zombie_king_get_hit_from_front",
	Anim_Hit_Left = "zombie_king_get_hit_from_left",
	Anim_Hit_Right = "zombie_king_get_hit_from_right",
	Anim_Idle = "zombie_king_idle",
	Anim_Panic = "zombie_king_roar",
	Anim_Walk = "zombie_king_walk",
	Anim_Run = "zombie_king_run",
	Anim_Signal = "zombie_king_signal";

	public override string GetName() {
		return (Application.systemLanguage == SystemLanguage.Japanese) ? "魔王" : "Destruct";
	}

    // Use this for initialization
    void Start () {
        status.SetType(DungeonObjectBuilder.King);
        PlayAnimation(Anim_Idle);
    }
    
    // Update is called once per frame
    void Update () {
	    if(isMove){
	        Vector3 tmpPosition = this.transform.position;
	        // The easing uses walkSpeed as the smoothing time and keeps its speed in velocity from
	        // frame to frame.
	        this.transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed);
	        // Approximate Vector3 equality ends the glide once the movement is negligible. The
	        // position then snaps exactly onto the target cell.
	        if(tmpPosition == this.transform.position){
	            PlayAnimation(Anim_Idle);
	            isMove = false;
	            transform.position = moveTarget;
	        }
	    }
	}

	public override void InitMonster (int floor, int[,] field, int w, int h) {
		PlayAnimation(Anim_Idle);
		// Picks a random facing from the four grid directions.
		this.transform.rotation = Quaternion.Euler(0,90 * Random.Range(0,4),0);
		this.field = field;
		status.AddBaseAttack(LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 85);
		status.AddBaseDefense(LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty()) - 150);
		// Speed is three times the floor criterion, truncated, so a criterion of 7 gives 21.
		status.AddBaseSpeed((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty())*3f));
		status.AddMaxHp (650);
		status.AddExperiencePoint(LevelManager.GetMonsterEX(floor));
	}

	public override bool ToPanic() {
		// Panic is refused while the monster sleeps, and the caller sees false.
		if(status.isSleeping) { return false; }
		PlayAnimation(Anim_Panic);
		status.isPanic = true;
		return true;
	}

	public override bool ToSleep() {
		PlayAnimation(Anim_Idle);
		status.isSleeping = true;
		return true;
	}

	public override bool ToStop() {
		PlayAnimation(Anim_Idle);
		status.isStop = true;
		return true;
	}

	public override float Turn() {
		// The path updates before the death check. Recovery happens for any living monster, even
		// one that is stopped or asleep and so takes no action.
		UpdatePath();
		if(isDie) return 0;
		Recover();
		if(status.isStop || status.isSleeping) return 0;
		// When panicked, it attacks whatever monster occupies the first path cell and returns 4.
		if(status.isPanic && path.Count > 0 && gameManager.HaveMonster(path[0].X, path[0].Y)) {
			Monster monster = gameManager.GetMonster(path[0].X, path[0].Y);
			AttackTo(path[0], monster);
			return 4;
		}
		// A path with exactly one cell puts the hero next to it, so it attacks the hero.
		if(path.Count == 1) {
			AttackTo(path[0]);
			return 4;
		}
		// It moves only once it has found the hero and the next cell is free of monsters. The
		// result is 0.25 when it is visible and within three cells of the hero, and 0 otherwise.
		if(isFounded && path.Count > 0 && !gameManager.HaveMonster(path[MovePathIndex].X, path[MovePathIndex].Y)){
		    MoveTo(path[MovePathIndex]);
		    if(enemyRenderer.isVisible) {
		        return IsVicinityOfHero() ? 0.25f : 0f;
		    } else {
		        return 0;
		    }
		} else {
		    // When it cannot move, the turn is spent lowering MovePathIndex by one.
		    MovePathIndex = MovePathIndex - 1;
		    return 0;
		}
	}

	public override void Damage (float interval, int heroRotate, int heroAttack) {
	    status.isSleeping = false;
		// Damage is attack minus defense, raised to at least 1. Attack 90 against defense 30 deals
		// 60.
		int damage = heroAttack - status.GetBaseDefense();
		if(damage <= 0) damage = 1;
		StartCoroutine(ShowDamageBar(interval, damage));
		status.AddHp(-damage);
		if(status.GetHp() > 0){
		    int monsterRotate = (int)this.transform.eulerAngles.y;
		    // The signed angle lies between -180 and 180 and is truncated to an int. A hit clip
		    // plays only when it is exactly 0, 90, -90 or 180.
		    int angle = (int)Mathf.DeltaAngle(monsterRotate, heroRotate);
		    if(angle == 0){
		        PlayAnimationAfterIdle(interval, Anim_Hit_Front);
		    } else if(angle == 180) {
		        PlayAnimationAfterIdle(interval, Anim_Hit_Front);
		    } else if(angle == 270 || angle == -90) {
		        PlayAnimationAfterIdle(interval, Anim_Hit_Right);
		    } else if(angle == 90){
		        PlayAnimationAfterIdle(interval, Anim_Hit_Left);
		    }
		} else {
		    isDie = true;
		    StartCoroutine(Die(interval));
		}
	}
	
	public override void MagicDamage (float interval, int heroAttack, int type){
	    status.isSleeping = false;
        //type 0=Sun 1=Wind 2=Fire
        if(type == 2) heroAttack = (int)(heroAttack * 1.5f);
        if(type == 0) heroAttack = (int)(heroAttack * 0.5f);
        if(type == 1) heroAttack = (int)(heroAttack * 1.25f);
		int damage = heroAttack - status.GetBaseDefense();
		if(damage <= 0) damage = 1;
		StartCoroutine(ShowDamageBar(interval, damage));
		status.AddHp(-damage);
		if(status.GetHp() > 0){
		    PlayAnimationAfterIdle(interval, Anim_Hit_Front);
		} else {
		    isDie = true;
		    StartCoroutine(Die(interval));
		}
	}

	private void PlayAnimationAfterIdle(float interval, string anim_name){
	    StartCoroutine(AfterIdle(interval, anim_name));
	}
	
	/// <summary>
	/// After the delay, plays the clip and polls it every frame. When it ends, it returns to the
	/// roar while panicked and to idle otherwise.
	/// </summary>
	private IEnumerator AfterIdle(float interval, string anim_name){
	    yield return new WaitForSeconds(interval);
		PlayAnimation(anim_name);
	    while(true){
		    if(!IsPlayingAnimation(anim_name)){
		        if(status.isPanic) {
		            PlayAnimation(Anim_Panic);
		        } else {
		            PlayAnimation(Anim_Idle);
		        }
                break;
		    }
    	    yield return null;
        }
	}
	
	private IEnumerator Die(float interval){
		// The death clip waits a quarter second beyond the interval. The hero receives experience
		// as soon as the clip begins.
		yield return new WaitForSeconds(interval + 0.25f);
		PlayAnimation(Anim_Die);
		Hero hero = Object.FindObjectOfType<Hero>();
		hero.AddExperiencePoint(status.GetExperiencePoint());
		while(true){
		    if(!IsPlayingAnimation(Anim_Die)){
    		    SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
    		    // The death particle spawns at the current pose just before the object is
    		    // destroyed.
    		    Instantiate(dethParticle, this.transform.position, this.transform.rotation);
	    		Destroy(this.gameObject);
		        break;
		    }
    	    yield return null;
        }
        StopAllCoroutines();
	}
	
	private IEnumerator ShowDamageBar(float interval, int damage) {
		// Waits for walkSpeed plus the interval, then stops early if the monster or its status has
		// gone.
		yield return new WaitForSeconds(walkSpeed + interval);
		if(gameManager == null || this == null || status == null) yield break;
		// Adding the damage back gives the HP before the hit. With max 650 and 400 left after a
		// hit of 50, the bar starts at 450.
		gameManager.ShowDamageBar(this, status.GetMaxHp(), status.GetHp() + damage, damage);
		gameManager.gameUI.toast.ShowText(TextManager.DamegeMessage(GetName(), Mathf.Abs(damage)));
	}

	public override void Attack () {
        float interval = 0.9f;
		PlayAnimationAfterIdle(interval, Anim_Attack);
		// The hero is hit 0.75 seconds after the 0.9-second swing begins, and receives this
		// monster's attack, speed and facing.
		gameManager.hero.Damage (interval+0.75f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)this.transform.eulerAngles.y, GetName());
	}

	public override void Attack (Monster attackTarget) {
        float interval = 0.9f;
		PlayAnimationAfterIdle(interval, Anim_Attack);
		attackTarget.Damage (interval+0.75f, (int)this.transform.eulerAngles.y, status.GetBaseAttack());
	}

	public override void Walk (Vector3 target, float rotate) {
		moveTarget = target;
		this.transform.rotation = Quaternion.Euler(0,rotate,0);
		// The walk clip starts without delay, and Update switches back to idle when the move
		// finishes.
		PlayAnimationAfterIdle(0, Anim_Walk);
		isMove = true;
	}

	public override int GetAttack (int level) {
		int baseAttack = 4;
		// Level 4 gives 4 + 2 = 6.
		return baseAttack + (int)(0.5f * level);
	}

	public override int GetDefense (int level) {
		int baseDefense = 3;
		return baseDefense + (int)(0.5f*level);
	}

	public override int GetHp (int level) {
		int baseHp = 3;
		// Level 4 gives 3 + 8 = 11.
		return baseHp + (2 * level);
	}

	public override bool IsVicinityOfHero() {
		if(status.isStop || status.isSleeping) { return false; }
		// The hero counts as near when three or fewer path cells remain, and a null path counts as
		// far.
		if(path != null) {
		    return (path.Count <= 3 || path.Count == 0);
		}
		return false;
	}
}
