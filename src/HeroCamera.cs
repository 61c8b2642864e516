using UnityEngine;

/// <summary>
/// Follows the hero from above and behind, looking down at a fixed angle. Zoom closes in (talks,
/// walking into the dungeon or up the stairs) and the view steepens in corridors.
/// </summary>
public class HeroCamera : MonoBehaviour {

	public float defaultDistance = 8f;
	public float roomAngle = 50f;
	public float roadAngle = 65f;

	private Hero hero;
	private float distance;
	private bool zoom = false;
	private bool road = false;

	void Awake () {
		distance = defaultDistance;
	}

	// The hero may be built after this camera (the dungeon places it at its start), so it is
	// looked up until found.
	void Update () {
		if (hero == null) {
			hero = FindObjectOfType<Hero> ();
			if (hero == null) return;
		}
		transform.rotation = Quaternion.Euler (road ? roadAngle : roomAngle, 0, 0);
		// Zoomed in, the camera comes to half its distance.
		float d = zoom ? distance * 0.5f : distance;
		transform.position = hero.transform.position - transform.forward * d;
	}

	public void Zoom(bool b){
		zoom = b;
	}

	/// <summary>
	/// 0 means the default distance.
	/// </summary>
	public void SetZoom(float v){
		distance = (v == 0) ? defaultDistance : v;
	}

	public void IsRoad(bool b){
		road = b;
	}
}
