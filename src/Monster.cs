/*
 * Drives a grid-based monster whose cell is the rounded x and z of moveTarget. Neighbouring cells
 * are turned into one of four facing yaws before the attack or walk that subclasses supply. Each
 * UpdatePath call either runs an A* search toward the hero's cell, or a random point while
 * panicked, or reuses the cached path and advances MovePathIndex. Animation helpers record the
 * last requested clip name, and the coroutine helpers rely on that record. Status holds the stats
 * and the panic, sleep and stop flags, which Recover clears at random and GetJson serializes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Monster : MonoBehaviour
{
    [HideInInspector]
    public const float walkSpeed = 0.1f;
    [HideInInspector]
    public GameManager gameManager;
    public ParticleSystem dethParticle;
    [HideInInspector]
    public Status status;
    [HideInInspector]
    public bool isDie;
    [HideInInspector]
    public bool isFounded;
    [HideInInspector]
    public bool isFounding;
    [HideInInspector]
    private Animation anim;
    [HideInInspector]
    public int[,] field;
    private int width;
    private int height;
    [HideInInspector]
    public Vector3 moveTarget;
    [HideInInspector]
    public bool isMove;
    public List<Point> path;
    [HideInInspector]
    public SkinnedMeshRenderer enemyRenderer;
    /// <summary>
    /// Advanced once per UpdatePath call while a cached path is reused, and reset to 0 after each
    /// new search.
    /// </summary>
    public int MovePathIndex;
    /// <summary>
    /// Number of further UpdatePath calls that reuse the current path before a new search runs.
    /// </summary>
    private int NotSearchCount = 0;
    [HideInInspector]
    public Vector3 velocity = Vector3.zero;
    /// <summary>
    /// A fresh path shorter than this marks the monster found. It starts at 8 and grows by 2 with
    /// each AddFindCount call.
    /// </summary>
    private int findCount = 8;
    /// <summary>
    /// Name of the last clip requested through PlayAnimation. A repeat request for the same name is
    /// ignored.
    /// </summary>
    private string currentAnimationName = string.Empty;

    public abstract string GetName();
    public abstract int GetAttack(int level);
    public abstract int GetDefense(int level);
    public abstract int GetHp(int level);
    public virtual bool ToPanic()
    {
        return false;
    }
    public virtual bool ToSleep()
    {
        return false;
    }
    public virtual bool ToStop()
    {
        return true;
    }
    private void Awake()
    {
        // Creates an empty Status and path so both are usable before Init supplies the real
        // status.
        this.anim = base.GetComponent<Animation>();
        this.gameManager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
        this.moveTarget = base.transform.position;
        this.enemyRenderer = base.GetComponentInChildren<SkinnedMeshRenderer>();
        this.status = new Status();
        this.path = new List<Point>();
    }
    public void Init(Status s)
    {
        this.status = s;
    }
    public virtual float Turn()
    {
        return 0f;
    }
    public virtual void Damage(float interval, int heroRotate, int heroAttack)
    {
    }
    public virtual void MagicDamage(float interval, int heroAttack, int type)
    {
    }
    public virtual void InitMonster(int floor, int[,] field, int w, int h)
    {
    }
    public bool HaveMonster(int x, int y)
    {
        // Uses the destination rather than the transform, so a monster mid-step occupies the cell
        // it is entering. For example, moveTarget (3.0, 0, 5.0) matches (3, 5).
        if (Mathf.Round(this.moveTarget.x) == x && Mathf.Round(this.moveTarget.z) == y)
        {
            return true;
        }
        return false;
    }
    public void AttackTo(Point attackPoint)
    {
        // Branches are tested in the order right, left, up, down, and each compares one axis only:
        // X against x, Y against z. A diagonal point such as (x+1, z+1) therefore takes the first
        // branch, right. A point matching no branch does nothing.
        if (Mathf.Round(this.moveTarget.x) + 1f == attackPoint.X)
        {
            this.AttackRight();
        }
        else
        {
            if (Mathf.Round(this.moveTarget.x) - 1f == attackPoint.X)
            {
                this.AttackLeft();
            }
            else
            {
                if (Mathf.Round(this.moveTarget.z) + 1f == attackPoint.Y)
                {
                    this.AttackUp();
                }
                else
                {
                    if (Mathf.Round(this.moveTarget.z) - 1f == attackPoint.Y)
                    {
                        this.AttackDown();
                    }
                }
            }
        }
    }
    public void AttackTo(Point attackPoint, Monster attackTarget)
    {
        // Runs the same direction test but only sets the facing. Attack(target) runs even when no
        // branch matches, keeping the current rotation.
        if (Mathf.Round(this.moveTarget.x) + 1f == attackPoint.X)
        {
            base.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        }
        else
        {
            if (Mathf.Round(this.moveTarget.x) - 1f == attackPoint.X)
            {
                base.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
            }
            else
            {
                if (Mathf.Round(this.moveTarget.z) + 1f == attackPoint.Y)
                {
                    base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else
                {
                    if (Mathf.Round(this.moveTarget.z) - 1f == attackPoint.Y)
                    {
                        base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    }
                }
            }
        }
        this.Attack(attackTarget);
    }
    public void AttackRight()
    {
        // Yaw 90 faces +x, 270 faces -x, 0 faces +z and 180 faces -z, matching the angles the Move
        // methods pass to Walk.
        base.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        this.Attack();
    }
    public void AttackLeft()
    {
        base.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
        this.Attack();
    }
    public void AttackUp()
    {
        base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        this.Attack();
    }
    public void AttackDown()
    {
        base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        this.Attack();
    }
    public void MoveTo(Point movePoint)
    {
        // Uses the same branch order and one-axis test as AttackTo. A point matching no branch
        // starts no walk.
        if (Mathf.Round(this.moveTarget.x) + 1f == movePoint.X)
        {
            this.MoveRight();
        }
        else
        {
            if (Mathf.Round(this.moveTarget.x) - 1f == movePoint.X)
            {
                this.MoveLeft();
            }
            else
            {
                if (Mathf.Round(this.moveTarget.z) + 1f == movePoint.Y)
                {
                    this.MoveUp();
                }
                else
                {
                    if (Mathf.Round(this.moveTarget.z) - 1f == movePoint.Y)
                    {
                        this.MoveDown();
                    }
                }
            }
        }
    }
    public void MoveRight()
    {
        // The target is snapped to whole cell coordinates and y is kept. For example, moveTarget
        // (2.0, 0, 4.0) gives (3, 0, 4) facing 90.
        this.Walk(new Vector3(Mathf.Round(this.moveTarget.x) + 1f, this.moveTarget.y, Mathf.Round(this.moveTarget.z)), 90f);
    }
    public void MoveLeft()
    {
        this.Walk(new Vector3(Mathf.Round(this.moveTarget.x) - 1f, this.moveTarget.y, Mathf.Round(this.moveTarget.z)), 270f);
    }
    public void MoveUp()
    {
        this.Walk(new Vector3(Mathf.Round(this.moveTarget.x), this.moveTarget.y, Mathf.Round(this.moveTarget.z) + 1f), 0f);
    }
    public void MoveDown()
    {
        this.Walk(new Vector3(Mathf.Round(this.moveTarget.x), this.moveTarget.y, Mathf.Round(this.moveTarget.z) - 1f), 180f);
    }
    public abstract void Attack();
    public abstract void Attack(Monster attackTarget);
    public abstract void Walk(Vector3 target, float rotate);
    public abstract bool IsVicinityOfHero();
    public virtual bool IsDie()
    {
        return this.isDie;
    }
    public void AddFindCount()
    {
        // Widens the path-length range within which UpdatePath marks the monster found.
        this.findCount += 2;
    }
    public void Found()
    {
        this.isFounded = true;
    }
    public void PlayAnimation(string name)
    {
        // Skips the call when the same name was last requested, even if that clip has since ended.
        // Otherwise it calls Play repeatedly within the same frame until the Animation reports the
        // clip playing.
        if (!this.currentAnimationName.Equals(name))
        {
            this.currentAnimationName = name;
            while (!this.anim.IsPlaying(this.currentAnimationName))
            {
                this.anim.Play(name, PlayMode.StopAll);
            }
        }
    }
    public void PlayAnimation(float interval, string name)
    {
        // Delays the play by interval seconds through a coroutine. The same-name check still
        // applies when the delay ends.
        base.StartCoroutine(this._WaifForAnimation(interval, name));
    }
    private IEnumerator _WaifForAnimation(float interval, string name)
    {
        yield return new WaitForSeconds(interval);
        this.PlayAnimation(name);
        yield break;
    }
    public bool IsPlayingAnimation(string name)
    {
        return this.anim.IsPlaying(name);
    }
    public void WaitForIdleToPlay(string idle, string next)
    {
        base.StartCoroutine(this._WaitForIdleToPlay(idle, next));
    }
    private IEnumerator _WaitForIdleToPlay(string idle, string next_anim_name)
    {
        // Polls once per frame until the last requested name equals idle. It waits on the recorded
        // name, not on the clip actually playing.
        if (!this.currentAnimationName.Equals(idle))
        {
            while (!this.currentAnimationName.Equals(idle))
            {
                yield return null;
            }
        }
        this.PlayAnimation(next_anim_name);
        yield break;
    }
    public string GetJson()
    {
        // Copies the destination cell and current yaw into status before serializing, so the JSON
        // records the cell being moved to.
        this.status.SetVector3(this.moveTarget, base.transform.rotation.eulerAngles.y);
        return JsonUtility.ToJson(this.status);
    }
    public int GetHp()
    {
        return this.status.GetHp();
    }
    public void AddHp(int a)
    {
        this.status.AddHp(a);
    }
    public int GetAttack()
    {
        // Reads the stored BaseAttack directly, unlike the abstract GetAttack(level).
        return this.status.BaseAttack;
    }
    public void AddBaseAttack(int a)
    {
        this.status.AddBaseAttack(a);
    }
    public void UpdatePath()
    {
        // If the rounded current cell is neither field nor road, the GameObject is destroyed and
        // no path is computed.
        if (!this.gameManager.dungeonMaker.IsField((int)Mathf.Round(base.transform.position.x), (int)Mathf.Round(base.transform.position.z)))
        {
            if (!this.gameManager.dungeonMaker.IsRoad((int)Mathf.Round(base.transform.position.x), (int)Mathf.Round(base.transform.position.z)))
            {
                UnityEngine.Object.Destroy(base.gameObject);
                return;
            }
        }
        // Caches long paths. A 15-step path sets the counter to 15/3 = 5, so the next 5 calls only
        // advance the index. A 30-step path gives 10, capped at 8. A path under 10 steps leaves
        // the counter at 0, so the next call searches again.
        if (this.NotSearchCount <= 0)
        {
            Point start = new Point((int)Mathf.Round(base.transform.position.x), (int)Mathf.Round(base.transform.position.z));
            Vector3 heroTarget = this.gameManager.hero.GetMoveTarget();
            // A panicked monster heads for a random point from gameManager; otherwise it heads for
            // the hero's destination cell.
            Point end = (!this.status.isPanic) ? new Point((int)Mathf.Round(heroTarget.x), (int)Mathf.Round(heroTarget.z)) : this.gameManager.GetRandomPoint();
            this.path.Clear();
            this.path = this.gameManager.astar.GetPath(start, end);
            if (this.path.Count >= 10)
            {
                this.NotSearchCount = this.path.Count / 3;
                if (this.NotSearchCount > 8)
                {
                    this.NotSearchCount = 8;
                }
            }
            this.MovePathIndex = 0;
            // With the default findCount of 8, a path of 7 steps or fewer marks the monster found.
            if (this.path.Count < this.findCount)
            {
                this.Found();
            }
        }
        else
        {
            this.NotSearchCount--;
            this.MovePathIndex++;
        }
    }
    public void Recover()
    {
        // Range(0, 10) returns 0 to 9, so each flag is cleared independently with a 1 in 10 chance
        // per call.
        if (this.status.isPanic && UnityEngine.Random.Range(0, 10) == 0)
        {
            this.status.isPanic = false;
        }
        if (this.status.isSleeping && UnityEngine.Random.Range(0, 10) == 0)
        {
            this.status.isSleeping = false;
        }
        if (this.status.isStop && UnityEngine.Random.Range(0, 10) == 0)
        {
            this.status.isStop = false;
        }
    }
}
