/*
 * Holds the hero's runtime state on a Unity object: a Status record plus carried equipment and
 * items, coin, crystal and book counters, skill multipliers, buff flags and the particle effects
 * that show them. One of the InitHero overloads must run first, because only they assign status,
 * and most getters and adders forward to it. Combat values are rebuilt on each call by adding
 * equipped gear to the Status base values, then applying skill multipliers and buffs.
 * UpdateHeroState rolls, on each call, whether each timed effect ends. GetJson snapshots status
 * with the move target and facing; flags kept on this component and not in status are left out of
 * that JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroBase : MonoBehaviour {

    public const float walkSpeed = 0.1f;

    [HideInInspector]
    public GameManager gameManager;

    // 装備品 : List<Equipment>
    // アイテム : List<Item>

    // お金 : int
    // 結晶 : int
    // 本 : int

    public List<Equipment> haveEquipment;
    public List<Item> haveItems;

    /// <summary>
    /// Assigned only by the InitHero overloads; DebugHeroStatus and every method that forwards to
    /// status dereference it, so one of those overloads has to be called first.
    /// </summary>
    Status status;

    /// <summary>
    /// Plain counters with no lower bound, since the Add methods accept negative amounts, and none
    /// of them is part of the JSON that GetJson produces.
    /// </summary>
    private int coin;
    private int crystal;
    private int book;

    public bool isMove = false;
    public Vector3 moveTarget;

    /// <summary>
    /// Multipliers where 1 means no bonus; InitHero() loads them from save data, while
    /// InitHero(Status) leaves them as they are.
    /// </summary>
    private float skillAttack = 1f;
    private float skillDefense = 1f;
    private float skillSpeed = 1f;

    public ParticleSystem p_seibo;
    public ParticleSystem p_doku;
    public ParticleSystem p_pawer;
    public ParticleSystem p_difense;
    public ParticleSystem p_panic;

    /// <summary>
    /// These flags live only on this component, unlike poison and panic, which are kept in status
    /// and so are written out by GetJson.
    /// </summary>
    private bool isAttackUp = false;
    private bool isDefenseUp = false;
    private bool isLegalDrag = false;
    private bool isOurLady = false;
    private bool isDie = false;

    public Vector3 velocity = Vector3.zero;

    // Use this for initialization
    void Awake () {
        
    }

    /// <summary>
    /// Overwrites an existing status with the given experience, base stats and maximum HP and MP;
    /// it does not create status, so InitHero must have run.
    /// </summary>
    public void DebugHeroStatus(int e , int ba, int bd, int bs, int hp, int mp)
    {
        status.SetType((int)Status.Type.Hero);
        status.SetEDebug(e);
        status.AddExperiencePoint(0);

        status.BaseAttack = ba;
        status.BaseDefense = bd;
        status.BaseSpeed = bs;

        status.MaxHp = hp;
        status.MaxMp = mp;
        status.AddMaxHp(0);
        status.AddMaxMp(0);

        // 魔法防御はゲイン値を使用しない
        status.MagicDefense = 15;
    }

    /// <summary>
    /// Creates a fresh Status and, when a GameManager is attached, either seeds a new level 1 hero
    /// or restores saved fields from the dictionary. Without a GameManager the status keeps its
    /// defaults and the skill multipliers keep their current values.
    /// </summary>
    public void InitHero()
    {
        status = new Status();
        if (gameManager != null)
        {
            System.Collections.IDictionary data = gameManager.saveData.GetHero();

            // 新規作成
            if (data == null)
            {
                status.SetType((int)Status.Type.Hero);

                // Starting stats of attack 5, defense 3, speed 2 and 15 HP and MP are added only
                // when the new Status reports level 0, which is then raised to 1.
                if( status.Level == 0 )
                {
                    status.Level = 1;
                    status.AddBaseAttack(5);
                    status.AddBaseDefense(3);
                    status.AddBaseSpeed(2);
                    status.AddMaxHp(15);
                    status.AddMaxMp(15);
                }

            }
            // 読み込み
            else
            {
                status.SetDictionary(data);
            }
        }

        // Without this, moveTarget would keep its previous value, Vector3.zero on a new component,
        // and GetJson would save that point.
        moveTarget = this.transform.position;

        if (gameManager != null)
        {
            skillAttack = gameManager.saveData.GetAttackSkill();
            skillDefense = gameManager.saveData.GetDefenseSkill();
            skillSpeed = gameManager.saveData.GetSpeedSkill();
        }
    }

    /// <summary>
    /// Adopts the given Status object as is; the skill multipliers are not loaded here, so they
    /// stay at 1 unless set earlier.
    /// </summary>
    public void InitHero(Status s)
    {
        status = s;
        moveTarget = this.transform.position;
    }

    public void DebugInitMoveTarget()
    {
        moveTarget = this.transform.position;
    }

    public int GetCoin()
    {
        return coin;
    }

    public void AddCoin(int a)
    {
        coin += a;
    }

    public int GetCrystal()
    {
        return crystal;
    }

    public void AddCrystal(int a)
    {
        crystal += a;
    }

    public int GetBook()
    {
        return book;
    }

    public void AddBook(int a)
    {
        book += a;
    }

    // 経験値加算(レベルアップチェック)
    public void AddExperiencePoint(int e)
    {
        // A true result marks a level-up, and the stat rolls below then run once for this call.
        // Integer Random.Range excludes its upper bound, so attack gains 1 to 3, defense 2 to 4,
        // speed 1 to 2, max HP 6 to 10 and max MP 3 to 6.
        if ( status.AddExperiencePoint(e) )
        {
            // レベルアップ時にステータスアップ
            status.AddBaseAttack(Random.Range(1, 4));
            status.AddBaseDefense(Random.Range(2, 5));
            status.AddBaseSpeed(Random.Range(1, 3));
            status.AddMaxHp(Random.Range(6, 11));
            status.AddMaxMp(Random.Range(3, 7));


            SoundManager.TemporarilyBGMDown();
            SoundManager.PlaySE(0.15f, SoundManager.SE.LEVEL_UP);
        }
    }

    // 基礎攻撃力を合計
    public int GetHeroAttack()
    {
        // Gear is added before multiplying, and the result is truncated: base 10, gear 5, skill
        // 1.2 and an attack buff give (10 + 5) * 1.2 * 1.5 = 27.
        return (int)((status.GetBaseAttack() + GetAddAttack()) * skillAttack * (isAttackUp ? 1.5f : 1f));
    }

    public float GetSkillAttack()
    {
        // Returns only the bonus part of the multiplier, so 1.2 becomes 0.2.
        return skillAttack - 1;
    }

    public int GetHeroMagicAttack()
    {
        // Magic attack has no base value in status; it is the equipped-gear total alone.
        return GetAddMagicAttack();
    }

    // 基礎防御力を合計
    public int GetHeroDefense()
    {
        return (int)((status.GetBaseDefense() + GetAddDefense()) * skillDefense * (isDefenseUp ? 1.5f : 1f));
    }

    public float GetSkillDefense()
    {
        return skillDefense - 1;
    }

    public int GetHeroMagicDefense()
    {
        return GetAddMagicDefense();
    }

    // 基礎素早さを合計
    public int GetHeroSpeed()
    {
        // Speed has no buff factor, unlike attack and defense.
        return (int)((status.GetBaseSpeed() + GetAddSpeed()) * skillSpeed);
    }

    public float GetSkillSpeed()
    {
        return skillSpeed - 1;
    }

    // 加算アタックを合計
    private int GetAddAttack()
    {
        // Counts only items whose e flag is set; an empty list gives 0.
        int r = 0;

        foreach (Equipment a in haveEquipment)
        {
            if (a.e)
            {
                r += a.attack;    
            }
        }

        return r;
    }

    // 加算ディフェンスを合計
    private int GetAddDefense()
    {
        int r = 0;

        foreach (Equipment a in haveEquipment)
        {
            if (a.e)
            {
                r += a.defense;
            }
        }

        return r;
    }

    // 加算素早さを合計
    private int GetAddSpeed()
    {
        int r = 0;

        foreach (Equipment a in haveEquipment)
        {
            if (a.e)
            {
                r += a.speed;
            }
        }

        return r;
    }

    // 加算魔法攻撃を合計
    private int GetAddMagicAttack()
    {
        int r = 0;

        foreach (Equipment a in haveEquipment)
        {
            if (a.e)
            {
                r += a.m_attack;
            }
        }

        return r;
    }

    // 加算魔法防御を合計
    private int GetAddMagicDefense()
    {
        int r = 0;

        foreach (Equipment a in haveEquipment)
        {
            if (a.e)
            {
                r += a.m_defense;
            }
        }

        return r;
    }

    public string GetJson()
    {
        // moveTarget, not transform.position, is stored with the Y rotation, so the saved position
        // is where the hero was heading rather than where it stands.
        status.SetVector3(moveTarget, this.transform.rotation.eulerAngles.y);
        return JsonUtility.ToJson(status);
    }

    public void AddHp(int a)
    {
        status.AddHp(a);
    }

    public int GetHp()
    {
        return status.GetHp();
    }

    public void AddMp(int a)
    {
        status.AddMp(a);
    }

    public int GetMp()
    {
        return status.GetMp();
    }

    // 増加か0(増加しない場合)
    public void AddBaseAttack(int a)
    {
        status.AddBaseAttack(a);
    }

    // 増加か0(増加しない場合)
    public void AddBaseDefense(int a)
    {
        status.AddBaseDefense(a);
    }

    // 増加か0(増加しない場合)
    public void AddBaseSpeed(int a)
    {
        status.AddBaseSpeed(a);
    }

    public int GetLevel()
    {
        return status.GetLevel();
    }

    public int GetMaxHp()
    {
        return status.GetMaxHp();
    }

    public int GetMaxMp()
    {
        return status.GetMaxMp();
    }

    public Equipment Get_E_Weapon()
    {
        // Returns the first equipped item of this type in list order, or null when none is
        // equipped; the other Get_E_ methods search the same way.
        foreach (Equipment a in haveEquipment)
        {
            if (a.item_type == (int)Equipment.ItemType.Weapon && a.e)
            {
                return a;
            }
        }
        return null;
    }

    public Equipment Get_E_Helmet()
    {
        foreach (Equipment a in haveEquipment)
        {
            if (a.item_type == (int)Equipment.ItemType.Helmet && a.e)
            {
                return a;
            }
        }
        return null;
    }

    public Equipment Get_E_Armer()
    {
        foreach (Equipment a in haveEquipment)
        {
            if (a.item_type == (int)Equipment.ItemType.Armer && a.e)
            {
                return a;
            }
        }
        return null;
    }

    public Equipment Get_E_Shield()
    {
        foreach (Equipment a in haveEquipment)
        {
            if (a.item_type == (int)Equipment.ItemType.Shield && a.e)
            {
                return a;
            }
        }
        return null;
    }

    public int GetHeroShield()
    {
        Equipment shield = Get_E_Shield();

        // Having no equipped shield counts as a shield value of 0.
        if (shield == null) return 0;

        return shield.shield;
    }

    public Equipment Get_E_Boot()
    {
        foreach (Equipment a in haveEquipment)
        {
            if (a.item_type == (int)Equipment.ItemType.Boot && a.e)
            {
                return a;
            }
        }
        return null;
    }

    public Equipment Get_E_Accessory()
    {
        foreach (Equipment a in haveEquipment)
        {
            if (a.item_type == (int)Equipment.ItemType.Accessory && a.e)
            {
                return a;
            }
        }
        return null;
    }

    // 聖母
    public void OurLady()
    {
        p_seibo.Play();
        isOurLady = true;
    }
    // 聖母終了
    public void EndOurLady()
    {
        p_seibo.Stop();
        isOurLady = false;
    }

    public bool IsOurLady()
    {
        return isOurLady;
    }

    // バフ(攻撃)
    public void AttackUp()
    {
        p_pawer.Play();
        isAttackUp = true;
    }

    // バフ(防御)
    public void DefenseUp()
    {
        p_difense.Play();
        isDefenseUp = true;
    }

    // 毒状態
    public void Poison()
    {
        p_doku.Play();
        status.isPoison = true;
    }

    public bool IsPoison()
    {
        return status.isPoison;
    }

    // 解毒状態
    public void Detoxification()
    {
        p_doku.Stop();
        status.isPoison = false;
    }


    /// <summary>
    /// Starts panic and also sets isLegalDrag, which UpdateHeroState clears with its own roll that
    /// cures panic as well.
    /// </summary>
    public void UseLegalDrag()
    {
        Panic();
        isLegalDrag = true;
    }

    // 混乱状態
    public void Panic()
    {
        p_panic.Play();
        status.isPanic = true;
    }

    public void CurePanic()
    {
        p_panic.Stop();
        status.isPanic = false;
    }

    public bool IsPanic()
    {
        return status.isPanic;
    }

    // 勇者が倒れた(ダンジョン探索に失敗)
    public void HeroDie()
    {
        // Empties both inventories before reporting the death to save data; gameManager is used
        // here without a null check, so it must be set.
        isDie = true;

        haveItems.Clear();
        haveEquipment.Clear();

        gameManager.saveData.DieHero();
    }

    // ゲームオーバーフラグ
    public bool IsDie()
    {
        return isDie;
    }

    // ステータス変異状態更新
    public void UpdateHeroState()
    {
        // 混乱状態計算(10%で回復)
        if (IsPanic() && Random.Range(0, 1000) < 100)
        {
            CurePanic();
        }

        // 正規ドラッグ計算(10%で回復)
        if (isLegalDrag && Random.Range(0, 1000) < 100)
        {
            // Panic may already have ended through its own roll while isLegalDrag stayed set; this
            // branch then calls CurePanic again and clears the flag.
            CurePanic();
            isLegalDrag = false;
        }

        // 攻撃上昇状態計算(10%で回復)
        if (isAttackUp && Random.Range(0, 1000) < 100)
        {
            p_pawer.Stop();
            isAttackUp = false;
        }

        // 防御上昇状態計算(10%で回復)
        if (isDefenseUp && Random.Range(0, 1000) < 100)
        {
            p_difense.Stop();
            isDefenseUp = false;
        }

        // 聖母状態計算(10%で回復)
        if (IsOurLady() && Random.Range(0, 1000) < 100)
        {
            EndOurLady();
        }
    }
}
