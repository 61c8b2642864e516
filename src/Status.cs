using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stats of the hero and of every monster. Saved with JsonUtility.ToJson (the public fields) and
/// read back with SetDictionary under the same names. A new Status is level 0 with no stats.
/// </summary>
[System.Serializable]
public class Status
{
    public enum Type
    {
        Hero = DungeonObjectBuilder.Hero,
    }

    public int type;
    public int x, y, z;
    public int rotate;

    public bool isPanic;
    public bool isSleeping;
    public bool isStop;
    public bool isPoison;

    public int level;
    public int experiencePoint;
    public int hp;
    public int maxHp;
    public int mp;
    public int maxMp;
    public int baseAttack;
    public int baseDefense;
    public int baseSpeed;
    public int magicDefense;

    public int Level { get { return level; } set { level = value; } }
    public int MaxHp { get { return maxHp; } set { maxHp = value; } }
    public int MaxMp { get { return maxMp; } set { maxMp = value; } }
    public int BaseAttack { get { return baseAttack; } set { baseAttack = value; } }
    public int BaseDefense { get { return baseDefense; } set { baseDefense = value; } }
    public int BaseSpeed { get { return baseSpeed; } set { baseSpeed = value; } }
    public int MagicDefense { get { return magicDefense; } set { magicDefense = value; } }

    public void SetType(int t)
    {
        type = t;
    }

    /// <summary>
    /// Sets the experience as is; the next AddExperiencePoint brings the level in line with it.
    /// </summary>
    public void SetEDebug(int e)
    {
        experiencePoint = e;
    }

    /// <summary>
    /// The level follows the experience through LevelManager.GetLevel. True when it rose.
    /// </summary>
    public bool AddExperiencePoint(int e)
    {
        experiencePoint += e;
        int l = LevelManager.GetLevel(experiencePoint);
        bool up = l > level;
        level = l;
        return up;
    }

    public int GetExperiencePoint()
    {
        return experiencePoint;
    }

    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// Kept between 0 and the maximum, so AddHp(999) is a full heal.
    /// </summary>
    public void AddHp(int a)
    {
        hp += a;
        if (hp < 0) hp = 0;
        if (hp > maxHp) hp = maxHp;
    }

    public void AddMp(int a)
    {
        mp += a;
        if (mp < 0) mp = 0;
        if (mp > maxMp) mp = maxMp;
    }

    /// <summary>
    /// Raises the maximum and the current value together.
    /// </summary>
    public void AddMaxHp(int a)
    {
        maxHp += a;
        hp += a;
    }

    public void AddMaxMp(int a)
    {
        maxMp += a;
        mp += a;
    }

    public void AddBaseAttack(int a)
    {
        baseAttack += a;
    }

    public void AddBaseDefense(int a)
    {
        baseDefense += a;
    }

    public void AddBaseSpeed(int a)
    {
        baseSpeed += a;
    }

    public int GetHp()
    {
        return hp;
    }

    public int GetMp()
    {
        return mp;
    }

    public int GetMaxHp()
    {
        return maxHp;
    }

    public int GetMaxMp()
    {
        return maxMp;
    }

    public int GetBaseAttack()
    {
        return baseAttack;
    }

    public int GetBaseDefense()
    {
        return baseDefense;
    }

    public int GetBaseSpeed()
    {
        return baseSpeed;
    }

    /// <summary>
    /// The cell and the y rotation, rounded to whole numbers as TreasureStatus stores them.
    /// </summary>
    public void SetVector3(Vector3 position, float r)
    {
        x = (int)Mathf.Round(position.x);
        y = (int)Mathf.Round(position.y);
        z = (int)Mathf.Round(position.z);
        rotate = (int)Mathf.Round(r);
    }

    public Vector3 GetVector3()
    {
        return new Vector3((float)x, (float)y, (float)z);
    }

    /// <summary>
    /// JSONから取り出します。Whole numbers arrive boxed as long.
    /// </summary>
    public void SetDictionary(IDictionary json)
    {
        type = (int)((long)json["type"]);
        x = (int)((long)json["x"]);
        y = (int)((long)json["y"]);
        z = (int)((long)json["z"]);
        rotate = (int)((long)json["rotate"]);

        isPanic = (bool)json["isPanic"];
        isSleeping = (bool)json["isSleeping"];
        isStop = (bool)json["isStop"];
        isPoison = (bool)json["isPoison"];

        level = (int)((long)json["level"]);
        experiencePoint = (int)((long)json["experiencePoint"]);
        hp = (int)((long)json["hp"]);
        maxHp = (int)((long)json["maxHp"]);
        mp = (int)((long)json["mp"]);
        maxMp = (int)((long)json["maxMp"]);
        baseAttack = (int)((long)json["baseAttack"]);
        baseDefense = (int)((long)json["baseDefense"]);
        baseSpeed = (int)((long)json["baseSpeed"]);
        magicDefense = (int)((long)json["magicDefense"]);
    }
}
