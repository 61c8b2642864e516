/*
 * Controls a slow melee grid monster. InitMonster sets its stats from floor and difficulty, and
 * Turn picks between striking a monster while panicked, striking the hero (sometimes poisoning),
 * stepping along the path, or waiting. Incoming Damage and MagicDamage take HP away, then either
 * start Die, which pays experience and removes the object once the death clip ends, or play a hit
 * clip after the caller's delay. Walk records a destination that Update approaches frame by frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// モンスター：ゾンビ
/// </summary>
public class Zombie : Monster
{
    //------------------------------
    // Animation Name
    //------------------------------
    const string Anim_Attack = "zombie_commoner_swipe";
    const string Anim_Die = "zombie_commoner_die";
    const string Anim_Hit_Front = "zombie_commoner_get_hit_from_front";
    const string Anim_Hit_Left = "zombie_commoner_get_hit_from_left";
    const string Anim_Hit_Right = "zombie_commoner_get_hit_from_right";
    const string Anim_Idle = "zombie_commoner_idle";
    const string Anim_Panic = "zombie_commoner_roar";
    const string Anim_Walk = "zombie_commoner_walk";
    const string Anim_Run = "zombie_commoner_run";

    /// <summary>
    /// モンスター名（表示用）
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        // Only a Japanese system language gets the Japanese name.
        return Application.systemLanguage == SystemLanguage.Japanese ? "田中次郎・兄" : "Zombie";
    }

    /// <summary>
    /// start
    /// </summary>
    void Start()
    {
        status.SetType(MonsterStatus.TYPE.ZOMBIE);
        PlayAnimation(Anim_Idle);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="floor"></param>
    /// <param name="field"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    public override void InitMonster(int floor, int[,] field, int w, int h)
    {
        PlayAnimation(Anim_Idle);
        // The integer range 0 to 3 gives facings of 0, 90, 180 or 270 degrees.
        transform.rotation = Quaternion.Euler(0, 90 * Random.Range(0, 4), 0);
        this.field = field;

        //ステータスを作成
        status.AddBaseAttack(LevelManager.MonsterDefenseCriterion(floor, gameManager.saveData.GetDifficulty()) + 25);
        status.AddBaseDefense(LevelManager.MonsterAttackCriterion(floor, gameManager.saveData.GetDifficulty()) - 100);
        // Speed is the speed criterion times 1.5, truncated: 9 gives 13.
        status.AddBaseSpeed((int)(LevelManager.MonsterSpeedCriterion(floor, gameManager.saveData.GetDifficulty()) * 1.5f));
        status.AddMaxHp(250);
        status.AddExperiencePoint(LevelManager.GetMonsterEX(floor));
    }

    //============================================================
    //モンスターとの戦闘関連
    //============================================================

    /// <summary>
    /// 興奮状態にする
    /// </summary>
    /// <returns></returns>
    public override bool ToPanic()
    {
        //居眠りなら起こすだけ
        if (status.isSleeping) { return false; }
        //居眠り以外なら興奮状態
        PlayAnimation(Anim_Panic);
        status.isPanic = true;
        return true;
    }

    public override bool ToSleep()
    {
        //眠り状態にするだけ
        PlayAnimation(Anim_Idle);
        status.isSleeping = true;
        return true;
    }

    public override bool ToStop()
    {
        //待機状態にするだけ
        PlayAnimation(Anim_Idle);
        status.isStop = true;
        return true;
    }

    /// <summary>
    /// Returns 3 after an attack, 0.25 when a visible monster near the hero steps, and 0 otherwise.
    /// UpdatePath runs before any early exit, so the path is updated even for a dead, stopped or
    /// sleeping monster.
    /// </summary>
    public override float Turn()
    {
        //パスの更新はここで行っておく
        UpdatePath();

        //主人公に倒されているならこれ以上の処理はしない
        if (isDie) return 0;

        //回復
        Recover();

        //動かないモードならこれ以上の処理はしない
        if (status.isStop) return 0;

        //眠り状態なら起きるまでこれ以上の処理はしない
        if (status.isSleeping) return 0;

        //興奮状態かつモンスターが攻撃範囲内にいるなら攻撃
        if (status.isPanic && path.Count > 0 && gameManager.HaveMonster(path[0].X, path[0].Y))
        {
            // The path.Count > 0 test guards the path[0] read. A panicked monster checks for a
            // monster in its way before checking for the hero.
            Monster attackTarget = gameManager.GetMonster(path[0].X, path[0].Y);
            AttackTo(path[0], attackTarget);
            return 3f;
        }

        //主人公が攻撃範囲に入ったなら攻撃
        if (path.Count == 1)
        {
            AttackTo(path[0]);
            // Random.Range(0, 20) yields 0 to 19, so poison is applied on one hero attack in
            // twenty.
            if (Random.Range(0, 20) == 0) { gameManager.hero.Poison(); }
            return 3f;
        }



        //入り口が発見されたら入り口ルートでの移動に切り替え
        else if (isFounded && path.Count > 0 && !gameManager.HaveMonster(path[MovePathIndex].X, path[MovePathIndex].Y))
        {

            //次のカーソルに移動
            MoveTo(path[MovePathIndex]);
            // The step is taken regardless; visibility and nearness only decide between returning
            // 0.25 and 0.
            if (enemyRenderer.isVisible)
            {
                if (IsVicinityOfHero()) { return 0.25f; }
                return 0f;
            }
            return 0f;
        }

        //ルートなしの処理
        else
        {
            // No route, or a monster on the next cell: the index drops by one and the turn passes.
            MovePathIndex -= 1;
            return 0;
        }
    }

    /// <summary>
    /// Damage is attack minus defense with a minimum of 1: attack 50 against defense 20 removes 30
    /// HP.
    /// </summary>
    public override void Damage(float interval, int heroRotate, int heroAttack)
    {
        //眠りから覚醒
        status.isSleeping = false;

        //ダメージ計算
        int damage = heroAttack - status.GetBaseDefense();
        //ダメージが0以下なら1に固定
        if (damage <= 0) { damage = 1; }

        //HPをゲージに反映
        StartCoroutine(ShowDamageBar(interval, damage));

        //HP減少
        status.AddHp(-damage);
        if (status.GetHp() <= 0)
        {
            //HPが0以下になったら死亡           
            isDie = true;
            StartCoroutine(Die(interval));
        }
        else
        {
            int directionAngle = (int)transform.eulerAngles.y;
            // The signed difference lies between -180 and 180, and only exact quarter turns choose
            // a clip. Facing 180 with the hero at 90 gives -90, the right clip; a difference of 60
            // plays none.
            int damege_angle = (int)Mathf.DeltaAngle(directionAngle, heroRotate);
            if (damege_angle == 0)
            {
                PlayAnimationAfterIdle(interval, Anim_Hit_Front);
            }
            else if (damege_angle == 180)
            {
                PlayAnimationAfterIdle(interval, Anim_Hit_Front);
            }
            else if (damege_angle == 270 || damege_angle == -90)
            {
                PlayAnimationAfterIdle(interval, Anim_Hit_Right);
            }
            else if (damege_angle == 90)
            {
                PlayAnimationAfterIdle(interval, Anim_Hit_Left);
            }
        }
    }

    public override void MagicDamage(float interval, int heroAttack, int type)
    {
        // 0:physical 1:fire 2:earth 3:water
        status.isSleeping = false;
        // Physical magic (type 0) is scaled by 1.5 and every other type is left as is, both
        // truncated. Attack 30 becomes 45 for type 0.
        heroAttack = type == 0 ? (int)(heroAttack * 1.5f) : (int)(heroAttack * 1.0f);

        int damage = heroAttack - status.GetBaseDefense();
        if (damage <= 0) { damage = 1; }

        StartCoroutine(ShowDamageBar(interval, damage));

        status.AddHp(-damage);
        if (status.GetHp() <= 0)
        {

            isDie = true;
            StartCoroutine(Die(interval));
        }
        else
        {
            PlayAnimationAfterIdle(interval, Anim_Hit_Front);
        }

    }

    void PlayAnimationAfterIdle(float interval, string anim_name)
    {
        // Returns immediately; the clip change runs later in the coroutine.
        StartCoroutine(AfterIdle(interval, anim_name));
    }

    /// <summary>
    /// After interval seconds the clip plays, and each frame checks whether it has stopped. The
    /// monster then returns to panic if panicked, or idle otherwise.
    /// </summary>
    IEnumerator AfterIdle(float interval, string anim_name)
    {
        yield return new WaitForSeconds(interval);
        PlayAnimation(anim_name);
        for (; ; )
        {
            if (!IsPlayingAnimation(anim_name))
            {
                if (status.isPanic) { PlayAnimation(Anim_Panic); }
                else { PlayAnimation(Anim_Idle); }
                break;
            }

            yield return null;
        }
    }

    IEnumerator Die(float interval)
    {
        // The death clip starts 0.25 s after the hit delay, and experience is paid at that moment
        // rather than at removal.
        yield return new WaitForSeconds(interval + 0.25f);
        PlayAnimation(Anim_Die);

        Hero hero = FindObjectOfType<Hero>();
        hero.AddExperiencePoint(status.GetExperiencePoint());

        for (; ; )
        {
            if (!IsPlayingAnimation(Anim_Die))
            {
                //死亡サウンド
                SoundManager.PlaySE(SoundManager.SE.MONSTER_DIE);
                //爆散パーティクルの生成
                Instantiate(dethParticle, transform.position, transform.rotation);
                //自身の削除
                Destroy(gameObject);
                break;
            }

            yield return null;
        }


        // Cancels the remaining hit-clip and damage-bar coroutines on this component.
        StopAllCoroutines();
    }

    IEnumerator ShowDamageBar(float interval, int damage)
    {
        // HP has already dropped, so HP plus damage is the pre-hit value: 200 HP after a 50-point
        // hit shows 250 falling to 200. The checks use Unity's null for an object destroyed during
        // the wait.
        yield return new WaitForSeconds(walkSpeed + interval);
        if (gameManager != null && this != null && status != null)
        {
            //モンスターのHPバー
            gameManager.ShowDamageBar(this, status.GetMaxHp(), status.GetHp() + damage, damage);

            //トースト
            gameManager.gameUI.toast.ShowText(TextManager.DamegeMessage(GetName(), Mathf.Abs(damage)));
        }
    }

    public override void Attack()
    {
        // The 0.75 s delay starts the swipe, and the hero's damage follows at 1.25 s.
        float interval = 0.75f;

        //再生でアニメーションの設定          
        PlayAnimationAfterIdle(interval, Anim_Attack);

        //主人公にダメージ
        gameManager.hero.Damage(interval + 0.5f, status.GetBaseAttack(), status.GetBaseSpeed(), (int)transform.eulerAngles.y, GetName());
    }

    public override void Attack(Monster attackTarget)
    {
        float interval = 0.75f;

        //再生でアニメーションの設定          
        PlayAnimationAfterIdle(interval, Anim_Attack);

        //対象にダメージ
        attackTarget.Damage(interval + 0.5f, (int)transform.eulerAngles.y, status.GetBaseAttack());
    }

    //============================================================
    //移動関連
    //============================================================    

    /// <summary>
    /// ターゲットポジション連なりに移動する
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public override void Walk(Vector3 target, float rotate)
    {
        //向きを指定
        moveTarget = target;
        // Only the heading and target are set; Update moves the body on later frames.
        transform.rotation = Quaternion.Euler(0, rotate, 0);
        PlayAnimationAfterIdle(0, Anim_Walk);
        isMove = true;
    }

    void Update()
    {
        if (isMove)
        {
            Vector3 pos = transform.position;
            // walkSpeed is the SmoothDamp smoothing time and velocity carries over between frames.
            // A frame with no movement snaps to the target, plays idle and ends the walk.
            transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed);
            if (pos == transform.position)
            {
                PlayAnimation(Anim_Idle);
                isMove = false;
                transform.position = moveTarget;
            }
        }
    }


    /// <summary>
    /// レベルに応じた攻撃力
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public override int GetAttack(int level)
    {
        int baseAttack = 4;
        // Level 9 gives 4 + 4 = 8.
        return baseAttack + (int)(0.5f * level);
    }

    /// <summary>
    /// レベルに応じた防御力
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public override int GetDefense(int level)
    {
        int baseDefense = 3;
        // Level 2 gives 3 + 1 = 4.
        return baseDefense + (int)(0.5f * level);
    }

    /// <summary>
    /// レベルに応じた体力
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public override int GetHp(int level)
    {
        int baseHp = 3;
        // Level 1 gives 3 + 2 = 5.
        return baseHp + (2 * level);
    }
    public override bool IsVicinityOfHero()
    {
        if (status.isStop || status.isSleeping) { return false; }
        if (path != null)
        {
            // Count <= 3 already includes an empty path, so 0 to 3 entries count as near the hero.
            return path.Count <= 3 || path.Count == 0;
        }

        return false;
    }
}
