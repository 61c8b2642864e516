using UnityEngine;
using System.Collections;

/// <summary>
/// Saved type and cell of one floor item. Saved with JsonUtility.ToJson and read back with
/// SetDictionary under the same names, as Status is.
/// </summary>
[System.Serializable]
public class ItemStatus
{
    public int itemType;
    public int x, y, z;

    /// <summary>
    /// JSONから取り出します。Whole numbers arrive boxed as long.
    /// </summary>
    public void SetDictionary(IDictionary json)
    {
        itemType = (int)((long)json["itemType"]);
        x = (int)((long)json["x"]);
        y = (int)((long)json["y"]);
        z = (int)((long)json["z"]);
    }

    public Vector3 GetVector3()
    {
        return new Vector3((float)x, (float)y, (float)z);
    }
}
