/*
 * Keeps this object alive across scene loads and hands out its EveryplayRecButtons component,
 * which starts disabled.
 */
using UnityEngine;

public class RecSupport : MonoBehaviour {
	private EveryplayRecButtons button;

	void Awake()
	{
		button = GetComponent<EveryplayRecButtons> ();
		button.enabled = false;
		DontDestroyOnLoad (gameObject);
	}

	void Start()
	{
	}

	void Update () {
	}

	public EveryplayRecButtons GetEveryPlayRecButton()
	{
		return button;
	}
}
