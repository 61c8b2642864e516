/*
 * Drives one fat zombie enemy on the dungeon grid. InitMonster sets its stats from the floor and
 * difficulty. Turn chooses each turn between attacking the hero, attacking a monster while
 * panicked, or stepping along its path, and Update then glides it to the chosen cell. Damage and
 * MagicDamage lower HP at once, but coroutines delay the hurt clip, the damage bar and death by
 * the caller's interval. Every clip started through AfterIdle falls back to the roar while
 * panicked, or to idle otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fatty : Monster {
    private const string
	Anim_Attack = "zombie_fatty_swipe",
	Anim_Die = "zombie_fatty_die",
	Anim_Hit_Front = "zombie_fatty_get_hit_from_front",
	Anim_Hit_Left = "zombie_fatty_get_hit_from_left",
	Anim_Hit_Right = "zombie_fatty_get_hit_from_right",
	Anim_Idle = "zombie_fatty_idle",
	Anim_Panic = "zombie_fatty_roar",
	Anim_Walk = "zombie_fatty_walk",
	Anim_Run = "zombie_fatty_run",
	Anim_Roll_S = "zombie_fatty_roll_start",
	Anim_Roll_E = "zombie_fatty_roll_end",
	Anim_Roll = "zombie_fatty_roll";

	public override string GetName() {
		return (Application.systemLanguage == SystemLanguage.Japanese) ? "ファッティ岡田" : "Fatty";
	}

    // Use this for initialization
    void Start () {
        status.SetType(DungeonObjectBuilder.Fatty);
        PlayAnimation(Anim_Idle);
    }
    
    // Update is called once per frame
    void Update () {
	    if(isMove){
	        Vector3 tmpPosition = this.transform.position;
	        // SmoothDamp eases toward moveTarget using walkSpeed as the smoothing time, and keeps
	        // its current speed in velocity between frames.
	        this.transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed);
	        // Unity's Vector3 equality is approximate, so this holds once a frame's step is tiny.
	        // The snap to moveTarget removes the leftover gap and the clip returns to idle.
	        if(tmpPosition == this.transform.position){
	            PlayAnimation(Anim_Idle);
	            isMove = false;
	            transform.position = moveTarget;
	        }
	    }
	}
	
	public override void InitMonster (int floor, int[,] field, int w, int h) {
		PlayAnimation(Anim_Idle);
		// Faces one of the four grid directions: 0, 90, 180 or 270 degrees.
		this.transform.rotation = Quaternion.Euler(0,90 * Random.Range(0,4),0);
		this.field = field;
		status.AddBaseAttack(LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 90);
		status.AddBaseDefense(LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty()) - 200);
		// Speed is half the floor criterion, truncated toward zero, so a criterion of 7 gives 3.
		status.AddBaseSpeed((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty())*0.5f));
		status.AddMaxHp (800);
		status.AddExperiencePoint(LevelManager.GetMonsterEX(floor));
	}
	
	public override bool ToPanic() {
		// A sleeping monster cannot panic, and the false return reports that the effect did not
		// take.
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
		// The path is refreshed even for a dead monster. Recover runs for any living one, even one
		// that is stopped or asleep and so skips its action.
		UpdatePath();
		if(isDie) return 0;
		Recover();
		if(status.isStop || status.isSleeping) return 0;
		// While panicked, it attacks a monster standing in the first path cell and returns 4.
		if(status.isPanic && path.Count > 0 && gameManager.HaveMonster(path[0].X, path[0].Y)) {
			Monster monster = gameManager.GetMonster(path[0].X, path[0].Y);
			AttackTo(path[0], monster);
			return 4;
		}
		// A one-step path means the hero is adjacent, so it attacks instead of moving.
		if(path.Count == 1) {
			AttackTo(path[0]);
			return 4;
		}
		// It steps only after it has found the hero and the next cell holds no monster. It returns
		// 0.25 when it is on screen and within three path cells of the hero, and 0 otherwise.
		if(isFounded && path.Count > 0 && !gameManager.HaveMonster(path[MovePathIndex].X, path[MovePathIndex].Y)){
		    MoveTo(path[MovePathIndex]);
		    if(enemyRenderer.isVisible) {
		        return IsVicinityOfHero() ? 0.25f : 0f;
		    } else {
		        return 0;
		    }
		} else {
		    // A blocked move, or one made before the hero is found, only lowers MovePathIndex by
		    // one.
		    MovePathIndex = MovePathIndex - 1;
		    return 0;
		}
	}
	
	public override void Damage (float interval, int heroRotate, int heroAttack) {
	    status.isSleeping = false;
		// Damage is a flat subtraction with a floor of 1. Attack 120 against defense 50 deals 70,
		// and attack 40 against defense 50 still deals 1.
		int damage = heroAttack - status.GetBaseDefense();
		if(damage <= 0) damage = 1;
		StartCoroutine(ShowDamageBar(interval, damage));
		status.AddHp(-damage);
		if(status.GetHp() > 0){
		    int monsterRotate = (int)this.transform.eulerAngles.y;
		    // DeltaAngle returns the signed difference in the range -180 to 180, and the cast
		    // truncates it. Only exact multiples of 90 pick a hit clip, and any other angle plays
		    // none.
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
        if(type == 0) heroAttack = (int)(heroAttack * 0.5f);
        if(type == 1 || type == 2) heroAttack = (int)(heroAttack * 1.5f);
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
	/// Waits out the interval, plays the clip, then checks each frame until the clip stops. Several
	/// of these can run at once, and the last one to finish sets the final clip.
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
		// The death clip starts a quarter second after the hit interval. Experience goes to the
		// first Hero found as soon as the clip starts.
		yield return new WaitForSeconds(interval + 0.25f);
		PlayAnimation(Anim_Die);
		Hero hero = Object.FindObjectOfType<Hero>();
		hero.AddExperiencePoint(status.GetExperiencePoint());
		while(true){
		    if(!IsPlayingAnimation(Anim_Die)){
    		    SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
    		    Instantiate(dethParticle, this.transform.position, this.transform.rotation);
	    		Destroy(this.gameObject);
		        break;
		    }
    	    yield return null;
        }
        StopAllCoroutines();
	}
	
	private IEnumerator ShowDamageBar(float interval, int damage) {
		// The delay adds walkSpeed to the interval. The null checks cover the monster being
		// destroyed during the wait.
		yield return new WaitForSeconds(walkSpeed + interval);
		if(gameManager == null || this == null || status == null) yield break;
		// The HP has already been lowered, so GetHp() + damage rebuilds the value before the hit.
		// With max 800 and 500 left after a hit of 70, the bar falls from 570.
		gameManager.ShowDamageBar(this, status.GetMaxHp(), status.GetHp() + damage, damage);
		gameManager.gameUI.toast.ShowText(TextManager.DamegeMessage(GetName(), Mathf.Abs(damage)));
	}
		
	public override void Attack () {
        float interval = 0.9f;
		PlayAnimationAfterIdle(interval, Anim_Attack);
		// The swing clip starts after 0.9 seconds, and the hero's damage is delayed 1.65 seconds
		// so that it lands during the swing.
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
		// A zero delay starts the walk clip at once, and Update restores idle when the glide ends.
		PlayAnimationAfterIdle(0, Anim_Walk);
		isMove = true;
	}

	public override int GetAttack (int level) {
		int baseAttack = 4;
		// Level 5 gives 4 + (int)2.5 = 6.
		return baseAttack + (int)(0.5f * level);
	}

	public override int GetDefense (int level) {
		int baseDefense = 3;
		return baseDefense + (int)(0.5f*level);
	}

	public override int GetHp (int level) {
		int baseHp = 3;
		// Level 5 gives 3 + 10 = 13.
		return baseHp + (2 * level);
	}

	public override bool IsVicinityOfHero() {
		if(status.isStop || status.isSleeping) { return false; }
		// A path of three or fewer cells counts as near, and a null path counts as far.
		if(path != null) {
		    return (path.Count <= 3 || path.Count == 0);
		}
		return false;
	}

}
