/*
 * Runs the player character on a tile grid. Start loads inventory and currencies from SaveData.
 * Update slides the hero one tile toward moveTarget. Attack, Damage and MagicDamage roll hits,
 * blocks and damage in both directions and play the matching legacy Animation clips. Most actions
 * start coroutines that wait, play a clip and then clear gameManager.waitForHeroAnimation or call
 * EndHeroTurn, which lets the turn flow move on once the hero is done. Items and equipment share a
 * combined cap of 30 and can be written out as JSON arrays, and while poisoned each walk, attack
 * and spell costs 1 HP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Hero : HeroBase
{
    /// <summary>
    /// Legacy Animation component fetched in Awake. PlayAnimation drives it, and the wait loops in
    /// AfterIdle and PlaySwordCheerCoroutine poll it every frame to find when a clip ends.
    /// </summary>
    private UnityEngine.Animation anim;
    /// <summary>
    /// Started by UseMagic as the casting effect and stopped by each spell coroutine after its 0.25
    /// s wind-up.
    /// </summary>
    public ParticleSystem useMagicParticle;
    /// <summary>
    /// Guards StepSound so that a step sound started less than 0.065 s ago blocks another one; a
    /// Walk call inside that window plays no sound.
    /// </summary>
    private bool playinWalk;

    /// <summary>
    /// Name of the clip PlayAnimation last started. PlayAnimation compares each request against it
    /// so it won't restart a clip that is already current.
    /// </summary>
    private string currentAnimation = string.Empty;
    /// <summary>
    /// Clip names passed to anim.Play; each one must match a clip on the Animation component.
    /// </summary>
    private const string Anim_Bind = "Bind";
    private const string Anim_Idle = "Idle";
    private const string Anim_Block = "Block";
    private const string Anim_Get_Hit_Front = "Get_Hit_Front";
    private const string Anim_Get_Hit_Left = "Get_Hit_Left";
    private const string Anim_Get_Hit_Right = "Get_Hit_Right";
    private const string Anim_Attack = "Attack";
    private const string Anim_Panic = "Panic";
    private const string Anim_Die = "Die";
    private const string Anim_Talk = "Talk";
    private const string Anim_Laugh = "Laugh";
    private const string Anim_Attack_Left = "Attack_Left";
    private const string Anim_Attack_Right = "Attack_Right";
    private const string Anim_Attack_Spin = "Attack_Spin";
    private const string Anim_Sword_Cheer = "Sword_Cheer";
    private const string Anim_Walk = "Walk";

    /// <summary>
    /// Fire effect prefabs, one per spell level. The matching Fire spell instantiates one copy for
    /// each tile it covers.
    /// </summary>
    public ParticleSystem fire1_particle_prefab;
    public ParticleSystem fire2_particle_prefab;
    public ParticleSystem fire3_particle_prefab;
    public ParticleSystem fire4_particle_prefab;

    /// <summary>
    /// Ice effect prefabs, one per spell level, instantiated once per tile by the matching Ice
    /// spell.
    /// </summary>
    public ParticleSystem ice1_particle_prefab;
    public ParticleSystem ice2_particle_prefab;
    public ParticleSystem ice3_particle_prefab;
    public ParticleSystem ice4_particle_prefab;

    /// <summary>
    /// Earth effect prefabs. Destruct also uses rock3 for its burst at the hero's position.
    /// </summary>
    public ParticleSystem rock1_particle_prefab;
    public ParticleSystem rock2_particle_prefab;
    public ParticleSystem rock3_particle_prefab;
    public ParticleSystem rock4_particle_prefab;

    /// <summary>
    /// Effect spawned at the hero by UseCare for the healing spells.
    /// </summary>
    public ParticleSystem care_particle_prefab;

    /// <summary>
    /// Fetches the Animation in Awake so it is already set when Start calls PlayAnimation.
    /// </summary>
    private void Awake()
    {
        anim = GetComponent<UnityEngine.Animation>();
    }

    void Start()
    {
        PlayAnimation(Anim_Idle);
        // moveTarget starts at the current position. The Move methods step from moveTarget rather
        // than from transform.position, so every step lands on a whole tile even if the slide
        // hasn't finished.
        moveTarget = transform.position;

        gameManager = FindObjectOfType<GameManager>();

        // Needs a SaveData object in the scene, since sd is used without a null check. Inventory
        // lists come from it, and coins, books and gems are passed to the Add methods.
        SaveData sd = FindObjectOfType<SaveData>();
        this.haveEquipment = sd.GetHeroEquipment();
        this.haveItems = sd.GetHeroItem();
        AddCoin(sd.GetCoin());
        AddBook(sd.GetBook());
        AddCrystal(sd.GetGem());
        // Runs after the lists and currencies are loaded.
        InitHero();

        // Re-applies panic and poison when the loaded state already reports them.
        if (IsPanic())
        {
            Panic();
        }

        if (IsPoison())
        {
            Poison();
        }

        // Shows the magic tutorial once, outside the scene named Floor0, when the save has at
        // least one spell and IsFirstMagic is still true.
        if (!SceneManager.GetActiveScene().name.Equals("Floor0") && gameManager.saveData.HasSomeMagic() && gameManager.saveData.IsFirstMagic())
        {
            GameUI ui = FindObjectOfType<GameUI>();
            ui.tutorialDialog.ShowMagic();
        }
    }

    /// <summary>
    /// Rolls each stat of the equipment between its own min/max field pair, then adds it to the
    /// front of the list. At the cap it returns false with no message and no stat roll.
    /// </summary>
    public bool AddEquipment(Equipment e)
    {
        if (!IsItemLimit())
        {
            e.attack = Random.Range(e.am, e.ax);
            e.defense = Random.Range(e.dm, e.dx);
            e.speed = Random.Range(e.sm, e.sx);
            e.m_attack = Random.Range(e.mam, e.max);
            e.m_defense = Random.Range(e.mdm, e.mdx);
            e.shield = Random.Range(e.sdm, e.sdx);
            // Index 0 keeps the newest pickup first.
            this.haveEquipment.Insert(0, e);
            if (gameManager != null)
                gameManager.gameUI.toast.ShowText(TextManager.GetEquipmentMessage(e));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the first element equal to d by ==. The return right after Remove is needed: letting
    /// the foreach continue after the list changed would throw InvalidOperationException.
    /// </summary>
    public void DeleteEquipment(Equipment d)
    {
        foreach (Equipment e in this.haveEquipment)
        {
            if (d == e)
            {
                haveEquipment.Remove(e);
                return;
            }
        }
    }

    /// <summary>
    /// Handles a picked-up dungeon item. The end book calls ToEnd. Ids 52 to 56 are converted into
    /// coins, books or crystals and never take an inventory slot. Every other id goes into
    /// haveItems only while under the cap. Returns true when the pickup was accepted.
    /// </summary>
    public bool AddItem(ItemStatus item)
    {

        // The end book is never stored, so the method returns false after triggering ToEnd.
        if (item.itemType == DungeonObjectBuilder.End_BOOK)
        {
            gameManager.ToEnd();
            return false;
        }

        GameData gameData = FindObjectOfType<GameData>();
        // Maps the dungeon item type to an Item definition. An unknown type gives null and nothing
        // is picked up.
        Item i = gameData.GetItemForItemType(item.itemType);

        if (i == null)
        {
            return false;
        }

        // Currency ids bypass IsItemLimit, so coins are collected even with a full bag. Worked
        // values: id 52 gives 1 coin, id 53 gives Random.Range(2, 30), which is 2 to 29 because
        // the int overload excludes the max, and id 54 gives 30 to 74.
        if (i.item_id >= 52 && i.item_id <= 54)
        {
            int coin = 0;
            if (i.item_id == 52)
            {
                coin = 1;
            }
            else if (i.item_id == 53)
            {
                coin = Random.Range(2, 30);
            }
            else
            {
                coin = Random.Range(30, 75);
            }
            AddCoin(coin);
            if (gameManager != null)
                gameManager.gameUI.toast.ShowText(TextManager.GetCoinMessage(coin));
            SoundManager.PlaySE(SoundManager.SE.GET_COIN);
            return true;
        }
        else if (i.item_id == 55)
        {
            AddBook(1);
            SoundManager.PlaySE(SoundManager.SE.GET_BOOK);
            if (gameManager != null)
                gameManager.gameUI.toast.ShowText(TextManager.GetBookMessage());
            return true;
        }
        else if (i.item_id == 56)
        {
            // The crystal button is refreshed with the new total right after the crystal is added.
            AddCrystal(1);
            if (gameManager != null)
                gameManager.gameUI.CheckCrystalButton(GetCrystal());
            SoundManager.PlaySE(SoundManager.SE.GET_GEM);
            if (gameManager != null)
                gameManager.gameUI.toast.ShowText(TextManager.GetCrystalMessage());
            return true;
        }

        // The cap is checked only for real items.
        if (!IsItemLimit())
        {
            this.haveItems.Insert(0, i);
            SoundManager.PlaySE(SoundManager.SE.GET_ITEM);
            if (gameManager != null)
            {
                // Item tutorial, shown once outside Floor0 while IsFirstItem is true.
                if (!SceneManager.GetActiveScene().name.Equals("Floor0") && gameManager.saveData.IsFirstItem())
                {
                    GameUI ui = FindObjectOfType<GameUI>();
                    ui.tutorialDialog.ShowItem();
                }
                gameManager.gameUI.toast.ShowText(TextManager.GetItemMessage(i));
            }
            return true;
        }

        // Bag full: the player gets the limit toast and the item stays on the floor (false).
        if (gameManager != null)
            gameManager.gameUI.toast.ShowText(TextManager.GetItemLimitMessage());
        return false;
    }

    /// <summary>
    /// Adds an item directly, with no cap check, sound or tutorial. Callers must respect the limit
    /// themselves.
    /// </summary>
    public void AddItem(Item i)
    {
        this.haveItems.Insert(0, i);
        if (gameManager != null)
            gameManager.gameUI.toast.ShowText(TextManager.GetItemMessage(i));
    }

    /// <summary>
    /// Matches by item_type and item_id rather than by reference, so any copy with the same pair
    /// counts. Only the first match is removed, and the early return avoids changing the list
    /// during the foreach.
    /// </summary>
    public void DeleteItem(Item d)
    {
        foreach (Item i in this.haveItems)
        {
            if (d.item_type == i.item_type && d.item_id == i.item_id)
            {
                haveItems.Remove(i);
                return;
            }
        }
    }

    public List<Equipment> GetEquipment()
    {
        return this.haveEquipment;
    }

    public List<Item> GetItems()
    {
        return this.haveItems;
    }

    /// <summary>
    /// Items and equipment share one cap. For example, 20 items plus 10 pieces of equipment make
    /// 30, so both AddEquipment and AddItem(ItemStatus) refuse new entries.
    /// </summary>
    public bool IsItemLimit()
    {
        return this.haveItems.Count + this.haveEquipment.Count >= 30;
    }

    /// <summary>
    /// Grants the gap between the current level's entry in LevelManager.experiencePoints and the
    /// next one. If the table held 100 and 180, the hero gains 80. At the last table level nothing
    /// is added.
    /// </summary>
    public void EatPredecarBean()
    {
        // This index is read before the bounds check, so GetLevel() must already be a valid index
        // into the table.
        int current = LevelManager.experiencePoints[GetLevel()];
        if (GetLevel() + 1 < LevelManager.experiencePoints.Length)
        {
            int next = LevelManager.experiencePoints[GetLevel() + 1];
            AddExperiencePoint(next - current);
        }
    }

    /// <summary>
    /// Moves the hero each frame with SmoothDamp toward moveTarget over about walkSpeed seconds.
    /// When the slide settles it snaps to the tile, goes idle and, if a GameManager exists, ends
    /// the hero turn 0.2 s later through EndForWait.
    /// </summary>
    private void Update()
    {
        if (isMove)
        {
            Vector3 from = this.transform.position;
            this.transform.position = Vector3.SmoothDamp(transform.position, moveTarget, ref velocity, walkSpeed);
            // Tests how far the hero moved this frame, not the distance left. SmoothDamp slows
            // near the target, so the step eventually falls under 0.01 and the snap below covers
            // the last gap.
            if (Vector3.Distance(from, transform.position) < 0.01F)
            {
                isMove = false;
                transform.position = moveTarget;
                PlayAnimation(Anim_Idle);
                if(gameManager != null) { StartCoroutine(EndForWait(0.2F)); }
            }
        }
    }

    /// <summary>
    /// Steps one tile along +x and faces yaw 90. The other three Move methods use -x/270, +z/0 and
    /// -z/180 in the same way.
    /// </summary>
    public void MoveRight()
    {
        Vector3 pos = moveTarget;
        Walk(new Vector3(pos.x + 1, pos.y, pos.z), 90);
    }

    public void MoveLeft()
    {
        Vector3 pos = moveTarget;
        Walk(new Vector3(pos.x - 1, pos.y, pos.z), 270);
    }

    public void MoveUp()
    {
        Vector3 pos = moveTarget;
        Walk(new Vector3(pos.x, pos.y, pos.z + 1), 0);
    }

    public void MoveDown()
    {
        Vector3 pos = moveTarget;
        Walk(new Vector3(pos.x, pos.y, pos.z - 1), 180);
    }

    /// <summary>
    /// Starts a one-tile step, and Update finishes it. The turn waits for the walk only when an
    /// enemy is near, because waitForHeroAnimation is set to the inverse of isNotInTheNearEnemy.
    /// The poison tick and the HeroWalked notice both happen at the start of the step and use the
    /// new target tile.
    /// </summary>
    private void Walk(Vector3 target, float rotate)
    {
        PlayAnimation(Anim_Walk);
        this.moveTarget = target;
        transform.rotation = Quaternion.Euler(0, rotate, 0);
        isMove = true;
        if (gameManager != null)
        {
            gameManager.waitForHeroAnimation = !gameManager.isNotInTheNearEnemy;
        }
        StartCoroutine(StepSound());

        if (IsPoison())
        {
            AddHp(-1);
        }

        if(gameManager != null)
            gameManager.dungeonMaker.HeroWalked(moveTarget);
    }

    /// <summary>
    /// Plays one step sound and holds playinWalk for 0.065 s so that rapid steps don't stack
    /// sounds.
    /// </summary>
    IEnumerator StepSound()
    {
        if (!playinWalk)
        {
            playinWalk = true;
            SoundManager.PlaySE(SoundManager.SE.WALK_1);
            yield return new WaitForSeconds(0.065F);
            playinWalk = false;
        }
    }

    /// <summary>
    /// Turning first matters: Attack and Damage read transform.eulerAngles.y as the hit direction.
    /// The three other Attack methods follow the same pattern.
    /// </summary>
    public void AttackRight(Monster monster)
    {
        RotateRight();
        Attack(monster);
    }

    public void AttackLeft(Monster monster)
    {
        RotateLeft();
        Attack(monster);

    }

    public void AttackUp(Monster monster)
    {
        RotateUp();
        Attack(monster);
    }

    public void AttackDown(Monster monster)
    {

        RotateDown();
        Attack(monster);
    }

    /// <summary>
    /// Resolves a melee swing. A speed roll against the monster can give a spin attack with a 1.25
    /// to 1.5 damage multiplier. Otherwise one of three swings is picked and its multiplier depends
    /// on which way the monster faces. A null monster still plays a swing and sound but deals no
    /// damage.
    /// </summary>
    private void Attack(Monster monster)
    {

        // Spin chance: hero speed must beat a roll between 0 and four times the monster's
        // BaseSpeed. With speed 10 against BaseSpeed 5, the roll spans 0 to 20, so the spin lands
        // about half the time.
        if (monster != null && GetHeroSpeed() > Random.Range(0, monster.status.BaseSpeed * 4))
        {
            PlayAnimationAfterIdle(0, Anim_Attack_Spin);
            // Damage is truncated to int. With attack 40 it lands between 50 and 60.
            monster.Damage(1.0F, (int)transform.eulerAngles.y, (int)(GetHeroAttack() * Random.Range(1.25f, 1.5f)));
            SoundManager.PlaySE(0.25F, SoundManager.SE.ATTACK_HERO);
        }
        else
        {
            // Since the hero already faces the monster, a yaw difference of 0 means the monster
            // faces away (a back hit, 1.5). A difference of ±90 is a side hit (1.25). Facing each
            // other keeps 1.0.
            float d = 1.0F;
            int h = (int)transform.eulerAngles.y;
            if (monster != null)
            {
                int m = (int)Mathf.DeltaAngle(h, (int)monster.transform.eulerAngles.y);
                if (m == 0) { d = 1.5F; }
                else if (m == 270 || m == -90) { d = 1.25F; }
                else if (m == 90) { d = 1.25F; }
            }

            // The int Random.Range(0, 3) gives 0, 1 or 2. Each case pairs a swing clip with a
            // delay of 0.25, 0.30 or 0.50 s, and the same delay is used for the monster's damage
            // and the sound so the hit lands with the swing.
            switch (Random.Range(0, 3))
            {
                case 0:
                    PlayAnimationAfterIdle(0, Anim_Attack);
                    if(monster != null)
                        monster.Damage(0.25F, (int)transform.eulerAngles.y, (int)(GetHeroAttack() * d));
                    SoundManager.PlaySE(0.25F, SoundManager.SE.ATTACK_HERO);
                    break;
                case 1:
                    PlayAnimationAfterIdle(0, Anim_Attack_Left);
                    if (monster != null)
                        monster.Damage(0.30F, (int)transform.eulerAngles.y, (int)(GetHeroAttack() * d));
                    SoundManager.PlaySE(0.3F, SoundManager.SE.ATTACK_HERO);
                    break;
                case 2:
                    PlayAnimationAfterIdle(0, Anim_Attack_Right);
                    if (monster != null)
                        monster.Damage(0.50F, (int)transform.eulerAngles.y, (int)(GetHeroAttack() * d));
                    SoundManager.PlaySE(0.5F, SoundManager.SE.ATTACK_HERO);
                    break;
            }
        }

        // The poison tick happens after the swing has been resolved.
        if (IsPoison())
        {
            AddHp(-1);
        }
    }

    /// <summary>
    /// Yaw values match the Move methods: 90 right, 270 left, 0 up, 180 down.
    /// </summary>
    public void RotateRight()
    {
        transform.rotation = Quaternion.Euler(0, 90, 0);
    }

    public void RotateLeft()
    {
        transform.rotation = Quaternion.Euler(0, 270, 0);
    }

    public void RotateUp()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    public void RotateDown()
    {
        transform.rotation = Quaternion.Euler(0, 180, 0);
    }

    /// <summary>
    /// Applies a melee hit from an enemy. IsOurLady makes the hero immune. A yaw difference of 180
    /// means the two face each other, and only then can the hero block, using the same speed roll
    /// as Attack. A block adds shield to defense in GetDamage. HP changes after interval through
    /// the Damage coroutine.
    /// </summary>
    public void Damage(float interval, int enemyAttack, int enemySpeed, int enemyRotate, string enemyName)
    {
        if (IsOurLady())
        {
            return;
        }

        int h = (int)transform.eulerAngles.y;
        int m = (int)Mathf.DeltaAngle(h, enemyRotate);
        if (m == 180 && GetHeroSpeed() > Random.Range(0, enemySpeed * 4))
        {
            PlayAnimationAfterIdle(interval, Anim_Block);
            int damage = GetDamage(true, enemyAttack);
            StartCoroutine(Damage(interval, enemyName, damage));
            SoundManager.PlaySE(interval, SoundManager.SE.SIELD);
        }
        else
        {
            int damage = GetDamage(false, enemyAttack);
            // damage is negative. The hit clip and sound play only if the hero survives, so a
            // lethal hit goes straight to Die when the coroutine applies it.
            if ((GetHp() + damage) > 0)
            {
                if (m == 0)
                {
                    PlayAnimationAfterIdle(interval, Anim_Get_Hit_Front);
                }
                else if (m == 180)
                {
                    PlayAnimationAfterIdle(interval, Anim_Get_Hit_Front);
                }
                else if (m == 270 || m == -90)
                {
                    // A difference of -90 plays Get_Hit_Right and +90 plays Get_Hit_Left. Front
                    // hits and other angles use Get_Hit_Front or no clip.
                    PlayAnimationAfterIdle(interval, Anim_Get_Hit_Right);
                }
                else if (m == 90)
                {
                    PlayAnimationAfterIdle(interval, Anim_Get_Hit_Left);
                }
                SoundManager.PlaySE(interval, SoundManager.SE.DAMAGE_HERO);
            }
            StartCoroutine(Damage(interval, enemyName, damage));
        }

    }

    /// <summary>
    /// Magic hits can't be blocked and always use the front hit clip. The amount comes from
    /// GetMagicDamage, which subtracts both defense and magic defense.
    /// </summary>
    public void MagicDamage(float interval, int enemyAttack, int enemySpeed, int enemyRotate, string enemyName)
    {
        if (IsOurLady())
        {
            return;
        }

        int damage = GetMagicDamage(enemyAttack);
        if ((GetHp() + damage) > 0)
        {
            PlayAnimationAfterIdle(interval, Anim_Get_Hit_Front);
            SoundManager.PlaySE(interval, SoundManager.SE.DAMAGE_HERO);
        }
        StartCoroutine(Damage(interval, enemyName, damage));
    }

    /// <summary>
    /// Raw damage is attack minus defense, plus shield when blocking. When the raw value is 0 or
    /// less, or below maxHp/30, an unblocked hit deals Random.Range(1, maxHp/30) and a blocked hit
    /// deals 0. With maxHp 300 the threshold is 10, so attack 25 against defense 20 gives raw 5,
    /// which becomes 1 to 9 unblocked or 0 blocked.
    /// </summary>
    private int GetDamage(bool isShield, int enemyAttack)
    {
        int damage = enemyAttack - (GetHeroDefense() + (isShield ? GetHeroShield() : 0));
        if (damage <= 0 || damage < GetMaxHp() / 30)
        {
            if (!isShield)
            {
                damage = Random.Range(1, GetMaxHp() / 30);
            }
            else
            {
                damage = 0;
            }
        }
        // Returned as a negative number so callers can pass it straight to AddHp.
        return -damage;
    }

    /// <summary>
    /// Uses the range maxHp/40 to maxHp/30 as a floor. With maxHp 1200, any raw value under 30
    /// becomes 30 to 39 (int range, max excluded).
    /// </summary>
    private int GetMagicDamage(int enemyAttack)
    {
        int damage = enemyAttack - (GetHeroDefense() + GetHeroMagicDefense());
        if (damage <= 0 || damage < GetMaxHp() / 40)
        {
            damage = Random.Range(GetMaxHp() / 40, GetMaxHp() / 30);
        }
        return -damage;
    }

    /// <summary>
    /// Applies damage after interval. If the hit would bring HP to 0 or below, the first item with
    /// item_id 1 is consumed instead and the whole hit is cancelled.
    /// </summary>
    IEnumerator Damage(float interval, string monsterName, int damage)
    {
        yield return new WaitForSeconds(interval);
        bool safe = false;
        if (GetHp() <= Mathf.Abs(damage))
        {
            foreach (Item i in haveItems)
            {
                if (i.item_id == 1)
                {
                    safe = true;
                    // The break right after DeleteItem stops the foreach before it touches the
                    // changed list, which would throw.
                    DeleteItem(i);
                    break;
                }
            }
        }

        if (safe)
        {
            gameManager.gameUI.toast.ShowText(TextManager.UseSurrogateBook());
        }
        else
        {
            // The toast shows only for real damage, not for a fully blocked 0.
            AddHp(damage);
            if (damage < 0 && gameManager != null)
                gameManager.gameUI.toast.ShowText(TextManager.ReceiveDamegeMessage(monsterName, Mathf.Abs(damage)));
            // Death triggers only when GetHp reports exactly 0 after AddHp.
            if (GetHp() == 0)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// The Die clip is started before HeroDie is called, because PlayAnimation ignores every
    /// request once IsDie() is true. The dialog comes 2 s later so the clip has time to play.
    /// </summary>
    public void Die()
    {
        SoundManager.PlaySE(SoundManager.SE.HERO_DIE);
        PlayAnimation(Anim_Die);
        HeroDie();
        StartCoroutine(ShowDieDialog());
    }

    IEnumerator ShowDieDialog()
    {
        yield return new WaitForSeconds(2.0F);
        GameUI gui = FindObjectOfType<GameUI>();
        gui.ShowDieDialog();
    }

    private void PlayAnimationAfterIdle(float interval, string anim_name)
    {
        StartCoroutine(AfterIdle(interval, anim_name));
    }

    /// <summary>
    /// Waits interval, plays the clip and polls each frame until it stops. It then returns to idle,
    /// waits another second and clears waitForHeroAnimation. If another PlayAnimation call switches
    /// clips, IsPlaying for this name turns false and the loop ends early.
    /// </summary>
    private IEnumerator AfterIdle(float interval, string anim_name)
    {
        yield return new WaitForSeconds(interval);

        PlayAnimation(anim_name);
        while (true)
        {
            if (!anim.IsPlaying(anim_name))
            {
                PlayAnimation(Anim_Idle);
                yield return new WaitForSeconds(1.0f);
                gameManager.waitForHeroAnimation = false;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Clears the hero-animation wait after a fixed 0.55 s.
    /// </summary>
    IEnumerator EndWaitForHeroAnimation()
    {
        yield return new WaitForSeconds(0.55F);
        gameManager.waitForHeroAnimation = false;
    }

    public Vector3 GetMoveTarget()
    {
        return moveTarget;
    }

    public void PlaySwordCheer()
    {
        StartCoroutine(PlaySwordCheerCoroutine());
    }

    /// <summary>
    /// Plays the cheer once, then returns to idle as soon as the clip stops. It does not touch the
    /// turn flags.
    /// </summary>
    private IEnumerator PlaySwordCheerCoroutine()
    {
        PlayAnimation(Anim_Sword_Cheer);
        while (true)
        {
            if (!anim.IsPlaying(Anim_Sword_Cheer))
            {
                PlayAnimation(Anim_Idle);
                break;
            }
            yield return null;
        }

    }

    public void PlayWalk()
    {
        PlayAnimation(Anim_Walk);
    }

    /// <summary>
    /// Ignores requests while dead or when the clip is already current, so repeated walk requests
    /// don't restart the walk cycle. Stop clears any other clip before Play.
    /// </summary>
    private void PlayAnimation(string name)
    {
        if (!IsDie() && !currentAnimation.Equals(name))
        {
            currentAnimation = name;
            anim.Stop();
            anim.Play(currentAnimation);
        }
    }

    /// <summary>
    /// JsonUtility.ToJson doesn't write a bare List as an array, so each element is serialized
    /// alone and joined into "[...]". Null entries are skipped, the trailing comma is removed, and
    /// an empty list gives "[]".
    /// </summary>
    public string GetEquipmentJson()
    {
        string format = "[{0}]";
        string json = string.Empty;
        for (int i = 0; i < haveEquipment.Count; i++)
        {
            if (haveEquipment[i] != null)
            {
                json += JsonUtility.ToJson(haveEquipment[i]);
                json += ",";
            }
        }
        if (json.Length > 0)
        {
            json = json.Remove(json.Length - 1);
        }
        return string.Format(format, json);
    }

    /// <summary>
    /// Same array building as GetEquipmentJson, applied to haveItems.
    /// </summary>
    public string GetItemJson()
    {
        string format = "[{0}]";
        string json = string.Empty;
        for (int i = 0; i < haveItems.Count; i++)
        {
            if (haveItems[i] != null)
            {
                json += JsonUtility.ToJson(haveItems[i]);
                json += ",";
            }
        }
        if (json.Length > 0)
        {
            json = json.Remove(json.Length - 1);
        }
        return string.Format(format, json);
    }

    /// <summary>
    /// Shows the status tutorial once, outside Floor0, while IsFirstStatus is true.
    /// </summary>
    public void E_Item()
    {
        if (!SceneManager.GetActiveScene().name.Equals("Floor0") && gameManager.saveData.IsFirstStatus())
        {
            GameUI ui = FindObjectOfType<GameUI>();
            ui.tutorialDialog.ShowStatus();
        }
    }

    /// <summary>
    /// Ends the hero turn 0.3 s after an item is used.
    /// </summary>
    public void UseItem()
    {
        StartCoroutine(EndForWait(0.3F));
    }

    /// <summary>
    /// Clears the animation wait first, then ends the hero turn after the delay.
    /// </summary>
    IEnumerator EndForWait(float interval)
    {
        yield return new WaitForSeconds(interval);
        gameManager.waitForHeroAnimation = false;
        gameManager.EndHeroTurn();
    }

    /// <summary>
    /// Casts spell m. With useMp, a cost above current MP returns silently and the turn stays open.
    /// Otherwise the turn ends at once with waitForHeroAnimation set. The chosen spell coroutine
    /// clears that flag later, through MagicAttackToMonsters or UseCare. Ids 1 to 4 are fire, 5 to
    /// 8 earth, 9 to 12 ice and 13 to 16 healing.
    /// </summary>
    public void UseMagic(bool useMp, Magic m)
    {
        if (useMp)
        {
            if (m.a > GetMp())
            {
                return;
            }
            AddMp(-m.a);
        }
        gameManager.waitForHeroAnimation = true;
        gameManager.EndHeroTurn();
        useMagicParticle.Play();
        PlayAnimation(Anim_Talk);

        if (m.magic_id == 1)
        {
            StartCoroutine(UseFire1());
        }
        else if (m.magic_id == 2)
        {
            StartCoroutine(UseFire2());
        }
        else if (m.magic_id == 3)
        {
            StartCoroutine(UseFire3());
        }
        else if (m.magic_id == 4)
        {
            StartCoroutine(UseFire4());
        }
        else if (m.magic_id == 5)
        {
            StartCoroutine(Use1Earth());
        }
        else if (m.magic_id == 6)
        {
            StartCoroutine(Use2Earth());
        }
        else if (m.magic_id == 7)
        {
            StartCoroutine(Use3Earth());
        }
        else if (m.magic_id == 8)
        {
            StartCoroutine(Use4Earth());
        }
        else if (m.magic_id == 9)
        {
            StartCoroutine(UseIce1());
        }
        else if (m.magic_id == 10)
        {
            StartCoroutine(UseIce2());
        }
        else if (m.magic_id == 11)
        {
            StartCoroutine(UseIce3());
        }
        else if (m.magic_id == 12)
        {
            StartCoroutine(UseIce4());
        }
        else if (m.magic_id == 13)
        {
            // HP is restored right away. UseCare only plays the effect and releases the turn.
            StartCoroutine(UseCare(50));
            AddHp(50);
            Detoxification();
        }
        else if (m.magic_id == 14)
        {
            StartCoroutine(UseCare(100));
            AddHp(100);
            Detoxification();
        }
        else if (m.magic_id == 15)
        {
            StartCoroutine(UseCare(250));
            AddHp(250);
            Detoxification();
        }
        else if (m.magic_id == 16)
        {
            StartCoroutine(UseCare(1000));
            AddHp(999);
            Detoxification();
        }

        // The poison tick runs after the spell has been dispatched, including after a heal.
        if (IsPoison())
        {
            AddHp(-1);
        }
    }

    /// <summary>
    /// Hits the single tile ahead. The effect is raised by transform.up, but the monster lookup
    /// rounds only x and z to grid coordinates.
    /// </summary>
    private IEnumerator UseFire1()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        List<Monster> monsters = new List<Monster>();

        ParticleSystem ps = Instantiate(fire1_particle_prefab);
        Vector3 pos = ps.transform.position;
        pos = transform.position + transform.forward + transform.up;
        ps.transform.position = pos;
        SoundManager.PlaySE(SoundManager.SE.FIRE_1);

        if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
        {
            monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
        }
        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        // Type 0 marks fire damage for Monster.MagicDamage; earth spells pass 1 and ice spells
        // pass 2.
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 0));
    }

    /// <summary>
    /// Sweeps five tiles straight ahead, one every walkSpeed seconds. The damage is applied only
    /// after the whole sweep.
    /// </summary>
    private IEnumerator UseFire2()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        SoundManager.PlaySE(SoundManager.SE.FIRE_2_3);
        List<Monster> monsters = new List<Monster>();

        for (int i = 0; i < 5; i++)
        {
            ParticleSystem ps = Instantiate(fire2_particle_prefab);
            Vector3 pos = ps.transform.position;
            pos = transform.position + transform.forward * (i + 1) + transform.up;
            ps.transform.position = pos;

            if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
            {
                monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
            }
            yield return new WaitForSeconds(walkSpeed);
        }

        yield return new WaitForSeconds(walkSpeed);
        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 0));
    }

    /// <summary>
    /// Hits the eight tiles around the hero. The root offsets are in world space, so the ring
    /// doesn't turn with the hero.
    /// </summary>
    private IEnumerator UseFire3()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();

        Vector3[] root = { new Vector3(-1, 0, 1), new Vector3(0, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 0, 0), new Vector3(1, 0, -1), new Vector3(0, 0, -1), new Vector3(-1, 0, -1), new Vector3(-1, 0, 0) };
        SoundManager.PlaySE(SoundManager.SE.FIRE_2_3);
        List<Monster> monsters = new List<Monster>();

        for (int i = 0; i < 8; i++)
        {
            ParticleSystem ps = Instantiate(fire3_particle_prefab);
            Vector3 pos = ps.transform.position;
            pos = transform.position + root[i];
            ps.transform.position = pos;

            if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
            {
                monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
            }
            yield return new WaitForSeconds(0.05F);
        }
        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 0));
    }

    /// <summary>
    /// The 24 world-space offsets cover a 5×5 square minus the hero's tile. One tile is spawned per
    /// frame.
    /// </summary>
    private IEnumerator UseFire4()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();

        Vector3[] root = { new Vector3(1, 0, 0), new Vector3(1, 0, -1), new Vector3(0, 0, -1), new Vector3(-1, 0, -1), new Vector3(-1, 0, 0), new Vector3(-1, 0, 1), new Vector3(0, 0, 1), new Vector3(1, 0, 1), new Vector3(2, 0, 1), new Vector3(2, 0, 0), new Vector3(2, 0, -1), new Vector3(2, 0, -2), new Vector3(1, 0, -2), new Vector3(0, 0, -2), new Vector3(-1, 0, -2), new Vector3(-2, 0, -2), new Vector3(-2, 0, -1), new Vector3(-2, 0, 0), new Vector3(-2, 0, 1), new Vector3(-2, 0, 2), new Vector3(-1, 0, 2), new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(2, 0, 2) };
        SoundManager.PlaySE(SoundManager.SE.FIRE_4);
        List<Monster> monsters = new List<Monster>();

        for (int i = 0; i < 24; i++)
        {
            ParticleSystem ps = Instantiate(fire4_particle_prefab);
            Vector3 pos = ps.transform.position;
            pos = transform.position + root[i];
            ps.transform.position = pos;

            if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
            {
                monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
            }
            yield return null;
        }

        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 0));
    }

    /// <summary>
    /// Earth spell on the single tile ahead.
    /// </summary>
    private IEnumerator Use1Earth()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        SoundManager.PlaySE(SoundManager.SE.EARTH_1);
        List<Monster> monsters = new List<Monster>();

        ParticleSystem ps = Instantiate(rock1_particle_prefab);
        Vector3 pos = ps.transform.position;
        pos = transform.position + transform.forward;
        ps.transform.position = pos;

        if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
        {
            monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
        }
        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 1));
    }

    /// <summary>
    /// Three tiles ahead in a line, each with its own sound, walkSpeed apart.
    /// </summary>
    private IEnumerator Use2Earth()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        List<Monster> monsters = new List<Monster>();

        for (int i = 0; i < 3; i++)
        {
            ParticleSystem ps = Instantiate(rock2_particle_prefab);
            Vector3 pos = ps.transform.position;
            pos = transform.position + transform.forward * (i + 1);
            ps.transform.position = pos;

            if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
            {
                monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
            }

            SoundManager.PlaySE(SoundManager.SE.EARTH_2);
            yield return new WaitForSeconds(walkSpeed);
        }
        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 1));
    }

    /// <summary>
    /// One effect two tiles ahead, but damage covers a 3×3 block one to three tiles ahead (r is the
    /// column to the right or left, f the distance). The lookup starts from moveTarget, which
    /// matches the hero's position once the hero has stopped moving.
    /// </summary>
    private IEnumerator Use3Earth()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();

        ParticleSystem ps = Instantiate(rock3_particle_prefab);
        Vector3 pos = ps.transform.position;
        pos = transform.position + transform.forward * 2;
        ps.transform.position = pos;

        yield return new WaitForSeconds(walkSpeed);
        PlayAnimation(Anim_Idle);
        SoundManager.PlaySE(SoundManager.SE.EARTH_3);

        List<Monster> monsters = new List<Monster>();

        for (int r = -1; r < 2; r++)
        {
            for (int f = 1; f < 4; f++)
            {
                pos = moveTarget;
                pos = pos + transform.forward * f + transform.right * r;
                if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
                {
                    monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
                }
            }
        }

        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 1));
    }

    /// <summary>
    /// A cross reaching four tiles in each of the four facing-relative directions, 16 tiles in all.
    /// Each distance ring appears 0.25 s after the previous one.
    /// </summary>
    private IEnumerator Use4Earth()
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        List<Monster> monsters = new List<Monster>();

        for (int f = 0; f < 4; f++)
        {
            for(int i=0; i < 4; i++)
            {
                ParticleSystem ps = Instantiate(rock4_particle_prefab);
                Vector3 pos = ps.transform.position;
                
                switch (i)
                {
                    case 0:
                        pos = transform.position + transform.forward * (f + 1);
                        break;
                    case 1:
                        pos = transform.position - transform.forward * (f + 1);
                        break;
                    case 2:
                        pos = transform.position + transform.right * (f + 1);
                        break;
                    case 3:
                        pos = transform.position - transform.right * (f + 1);
                        break;
                }
                ps.transform.position = pos;

                if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
                {
                    monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
                }
            }

            SoundManager.PlaySE(SoundManager.SE.EARTH_4);
            yield return new WaitForSeconds(0.25F);
        }
        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 1));
    }

    /// <summary>
    /// Ice spell on the single tile ahead, with a 0.25 s wind-up sound.
    /// </summary>
    private IEnumerator UseIce1()
    {
        SoundManager.PlaySE(SoundManager.SE.ICE_INIT, 0.5F);
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        SoundManager.PlaySE(SoundManager.SE.ICE_1);

        List<Monster> monsters = new List<Monster>();

        ParticleSystem ps = Instantiate(ice1_particle_prefab);
        Vector3 pos = ps.transform.position;
        pos = transform.position + transform.forward;
        ps.transform.position = pos;

        if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
        {
            monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
        }

        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 2));
    }

    /// <summary>
    /// Hits the four orthogonal neighbours at once, relative to facing.
    /// </summary>
    private IEnumerator UseIce2()
    {
        SoundManager.PlaySE(SoundManager.SE.ICE_INIT, 0.5F);
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();
        SoundManager.PlaySE(SoundManager.SE.ICE_2);

        List<Monster> monsters = new List<Monster>();

        for (int i = 0; i < 4; i++)
        {
            ParticleSystem ps = Instantiate(ice2_particle_prefab);
            Vector3 pos = ps.transform.position;
            switch (i)
            {
                case 0:
                    pos = transform.position + transform.forward;
                    break;
                case 1:
                    pos = transform.position - transform.forward;
                    break;
                case 2:
                    pos = transform.position + transform.right;
                    break;
                case 3:
                    pos = transform.position - transform.right;
                    break;
            }
            ps.transform.position = pos;

            if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
            {
                monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
            }
        }

        yield return new WaitForSeconds(walkSpeed);
        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 2));
    }

    /// <summary>
    /// The four diagonals out to three tiles, 12 tiles in all, one ring every 0.15 s.
    /// </summary>
    private IEnumerator UseIce3()
    {
        SoundManager.PlaySE(SoundManager.SE.ICE_INIT);
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();

        List<Monster> monsters = new List<Monster>();

        for (int f = 0; f < 3; f++)
        {
            for (int i = 0; i < 4; i++)
            {
                ParticleSystem ps = Instantiate(ice3_particle_prefab);
                Vector3 pos = ps.transform.position;
                switch (i)
                {
                    case 0:
                        pos = transform.position + transform.forward * (f + 1) + transform.right * (f + 1);
                        break;
                    case 1:
                        pos = transform.position + transform.forward * (f + 1) - transform.right * (f + 1);
                        break;
                    case 2:
                        pos = transform.position + -transform.forward * (f + 1) + transform.right * (f + 1);
                        break;
                    case 3:
                        pos = transform.position + -transform.forward * (f + 1) - transform.right * (f + 1);
                        break;
                }
                ps.transform.position = pos;

                if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
                {
                    monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
                }
            }

            SoundManager.PlaySE(SoundManager.SE.ICE_3);
            SoundManager.PlaySE(SoundManager.SE.ICE_4);
            yield return new WaitForSeconds(0.15F);
        }
        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 2));
    }

    /// <summary>
    /// Same diagonal pattern as UseIce3 but reaching five tiles, 20 in all.
    /// </summary>
    private IEnumerator UseIce4()
    {
        SoundManager.PlaySE(SoundManager.SE.ICE_INIT);
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();

        List<Monster> monsters = new List<Monster>();

        for (int f = 0; f < 5; f++)
        {
            for (int i = 0; i < 4; i++)
            {
                ParticleSystem ps = Instantiate(ice4_particle_prefab);
                Vector3 pos = ps.transform.position;
                switch (i)
                {
                    case 0:
                        pos = transform.position + transform.forward * (f + 1) + transform.right * (f + 1);
                        break;
                    case 1:
                        pos = transform.position + transform.forward * (f + 1) - transform.right * (f + 1);
                        break;
                    case 2:
                        pos = transform.position + -transform.forward * (f + 1) + transform.right * (f + 1);
                        break;
                    case 3:
                        pos = transform.position + -transform.forward * (f + 1) - transform.right * (f + 1);
                        break;
                }
                ps.transform.position = pos;

                if (gameManager.HaveMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)))
                {
                    monsters.Add(gameManager.GetMonster((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.z)));
                }
            }

            SoundManager.PlaySE(SoundManager.SE.ICE_3);
            SoundManager.PlaySE(SoundManager.SE.ICE_4);

            yield return new WaitForSeconds(0.15F);
        }

        yield return new WaitForSeconds(walkSpeed);

        PlayAnimation(Anim_Idle);
        StartCoroutine(MagicAttackToMonsters(walkSpeed, monsters, 2));
    }


    /// <summary>
    /// Plays the healing effect at the hero and clears the animation wait after walkSpeed. The HP
    /// gain itself was already applied in UseMagic.
    /// </summary>
    private IEnumerator UseCare(int care)
    {
        yield return new WaitForSeconds(0.25F);
        useMagicParticle.Stop();

        SoundManager.PlaySE(SoundManager.SE.CARE);
        Instantiate(care_particle_prefab, transform.position, transform.rotation);

        yield return new WaitForSeconds(walkSpeed);
        PlayAnimation(Anim_Idle);
        gameManager.waitForHeroAnimation = false;
    }

    /// <summary>
    /// Every collected monster takes attack plus magic attack with the element type. The turn is
    /// released 0.5 s later, even when the list is empty.
    /// </summary>
    private IEnumerator MagicAttackToMonsters(float interval, List<Monster> monsters, int type)
    {
        foreach (Monster m in monsters)
        {
            m.MagicDamage(interval, GetHeroAttack() + GetHeroMagicAttack(), type);
        }

        yield return new WaitForSeconds(0.5F);
        gameManager.waitForHeroAnimation = false;
    }

    /// <summary>
    /// Spawns a rock burst at the hero and sends a 99999 hit through Damage, so IsOurLady immunity
    /// and the item_id 1 rescue still apply. It then deals 9999 to every non-null monster in
    /// gameManager.monsters after 0.5 s.
    /// </summary>
    public void Destruct(string name)
    {
        ParticleSystem ps = Instantiate(rock3_particle_prefab);
        ps.transform.position = transform.position;
        Damage(0, 99999, 99999, 0, name);
        foreach (Monster m in gameManager.monsters)
        {
            if (m != null)
            {
                m.Damage(0.5F, 0, 9999);
            }
        }

    }
}
