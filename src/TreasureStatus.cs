/*
 * Stores a treasure's type, whole-number position and rotation in serializable int fields, filled
 * either from a world position or from a parsed JSON dictionary, and turned back into a Vector3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TreasureStatus
{
    public int type;
    public int x, y, z;
    public int rotate;

    public TreasureStatus()
    {
    }

    public void SetTreasure(int t, Vector3 position,float r)
    {
        type = t;
        // Each coordinate is rounded to the nearest whole number before the cast, so 3.6 becomes 4
        // and -1.2 becomes -1.
        x = (int)Mathf.Round(position.x);
        y = (int)Mathf.Round(position.y);
        z = (int)Mathf.Round(position.z);
        rotate = (int)Mathf.Round(r);
    }

    /// <summary>
    /// JSONから取り出します。
    /// </summary>
    /// <param name="json">Json.</param>
    public void SetDictionary(IDictionary json){

        // Each value must be boxed as a long; an int, a double or a missing key makes this line
        // throw.
        type = (int)((long)json["type"]);
        x = (int)((long)json["x"]);
        y = (int)((long)json["y"]);
        z = (int)((long)json["z"]);

        rotate = (int)((long)json["rotate"]);
    }

    public Vector3 GetVector3()
    {
        return new Vector3(x, y, z);
    }
}
