/*
 * Serializable data record for one skill entry, holding paired texts, numeric fields and a sprite
 * name.
 */
using UnityEngine;

[System.Serializable]
public class Skill
{
    public string name_j;
    public string name_u;
    public string desc_j;
    public string desc_u;
    public int skill_id;
    public int skill_type;
    public int add;
    public int cost;
    public string sprite_name;
}
