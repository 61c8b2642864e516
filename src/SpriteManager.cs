using UnityEngine;

/// <summary>
/// Holds the icon sprites the scene gives it and hands them out by name.
/// </summary>
public class SpriteManager : MonoBehaviour {

	public Sprite[] sprites;

	/// <summary>
	/// Null when no sprite has that name.
	/// </summary>
	public Sprite GetSprite(string name){
		foreach (Sprite s in sprites) {
			if (s.name == name) {
				return s;
			}
		}
		return null;
	}
}
