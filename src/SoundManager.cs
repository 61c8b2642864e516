using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the music and the sound effects. Its AudioSources sit on one hidden object that outlives
/// scene loads, so the music keeps playing from one scene into the next. Each clip is named after
/// its enum value.
/// </summary>
public static class SoundManager {

	public enum BGM {
		Opening,	// 町
		Dungeon,	// ダンジョン
	}

	public enum SE {
		BUTTON,
		BUTTON_TAB,
		BUY,
		CANCEL_ITEM,
		DELETE_ITEM,
		DIE_TO_RETURN,
		ATTACK_HERO,
		CARE,
		DAMAGE_HERO,
		HERO_DIE,
		SIELD,
		LEVEL_UP,
		WALK_1,
		EARTH_1,
		EARTH_2,
		EARTH_3,
		EARTH_4,
		FIRE_1,
		FIRE_2_3,
		FIRE_4,
		ICE_1,
		ICE_2,
		ICE_3,
		ICE_4,
		ICE_INIT,
		GET_BOOK,
		GET_COIN,
		GET_GEM,
		GET_ITEM,
		GET_SCROLL,
		USE_ITEM,
		USE_TUSE,
		TAKARA,
		T_NEGATIVE,
		T_POSITIVE,
		MONSTER_BUMP,
		MONSTER_DIE,
		MONSTER_UP,
	}

	/// <summary>
	/// Runs the delayed sounds and the music's return to full volume.
	/// </summary>
	class Player : MonoBehaviour {
	}

	const float BGMVolume = 1f;
	const float BGMDownVolume = 0.2f;
	// About the length of the level-up jingle.
	const float BGMDownSeconds = 2f;

	static bool useBGM = true;
	static bool useSE = true;

	static Player player;
	static AudioSource bgmSource;
	static Dictionary<SE, AudioSource> seSources = new Dictionary<SE, AudioSource> ();

	public static void IsBGM(bool b){
		useBGM = b;
	}

	public static void IsSE(bool b){
		useSE = b;
	}

	/// <summary>
	/// Made on first use, and again after the object is gone.
	/// </summary>
	static Player GetPlayer(){
		if (player == null) {
			GameObject go = new GameObject ("SoundManager");
			Object.DontDestroyOnLoad (go);
			player = go.AddComponent<Player> ();
			bgmSource = go.AddComponent<AudioSource> ();
			bgmSource.loop = true;
			seSources.Clear ();
		}
		return player;
	}

	public static void PlayBGM(BGM bgm){
		if (!useBGM) return;
		GetPlayer ();
		bgmSource.Stop ();
		bgmSource.clip = Resources.Load<AudioClip> (bgm.ToString ());
		bgmSource.volume = BGMVolume;
		bgmSource.Play ();
	}

	/// <summary>
	/// The dungeon's music: going down from town, on each new floor, and when a saved run resumes.
	/// </summary>
	public static void ChangeBGM(){
		PlayBGM (BGM.Dungeon);
	}

	public static void StopBGM(){
		if (player == null) return;
		bgmSource.Stop ();
	}

	/// <summary>
	/// Lowers the music while the level-up jingle plays, then brings it back.
	/// </summary>
	public static void TemporarilyBGMDown(){
		if (player == null) return;
		bgmSource.volume = BGMDownVolume;
		player.StartCoroutine (BGMUp ());
	}

	static IEnumerator BGMUp(){
		yield return new WaitForSeconds (BGMDownSeconds);
		bgmSource.volume = BGMVolume;
	}

	public static void PlaySE(SE se){
		PlaySE (se, 1f);
	}

	public static void PlaySE(SE se, float volume){
		if (!useSE) return;
		GetPlayer ();
		AudioSource source;
		if (!seSources.TryGetValue (se, out source)) {
			source = player.gameObject.AddComponent<AudioSource> ();
			source.clip = Resources.Load<AudioClip> (se.ToString ());
			seSources.Add (se, source);
		}
		source.volume = volume;
		source.Play ();
	}

	/// <summary>
	/// Plays after delay seconds of game time. Each call plays once, so several delays of the
	/// same sound make as many plays.
	/// </summary>
	public static void PlaySE(float delay, SE se){
		if (!useSE) return;
		GetPlayer ().StartCoroutine (PlaySELater (delay, se));
	}

	static IEnumerator PlaySELater(float delay, SE se){
		yield return new WaitForSeconds (delay);
		PlaySE (se);
	}
}
