/*
 * Stores the game's settings, one-time flags, currencies, current run and purchased skills and
 * magic in Unity PlayerPrefs, under the constant keys below. Many flags use only whether a key
 * exists, and the value written is a random 10-character fragment of a new GUID that is never
 * read. Numeric settings use PlayerPrefs ints and floats, with defaults when the key is missing.
 * Currencies, floors, seeds, hero data, dungeon contents and purchases are written through
 * AES.Encrypt and read back through AES.Decrypt, then parsed with int.Parse or MiniJSON. Save
 * writes a whole run snapshot and flushes once, while DieHero clears the run's progress and raises
 * the return flag.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// アプリケーション上で使用する各データを記録
/// </summary>
public class SaveData : MonoBehaviour
{
	/// <summary>
	/// Each constant is a PlayerPrefs key, so changing one leaves any data already saved under the
	/// old key unreachable.
	/// </summary>
	const string Key_First_Dif = "Zh0CCJWopPFfJasFHnbvyubtisPuIllZ";
	const string Key_First_Game = "VhdQdSkr3hw069Cys2yxFutPpqqMqZh2";
	const string Key_First_Status = "0LtBIBLpfPzoYMd2ehkiv9rZUlQ4WfHq";
	const string Key_First_Magic = "ZwwdnNkKtuBtVnoJznefo7ujPu97qkqc";
	const string Key_First_Item = "u1v0nWCH5t4OZre8qbiiWOAaRrmJKjl2";
	const string Key_First_Crystal = "zLyKNCO16cJUbaoTJCav8Uj5DW6WD2DX";
	const string Key_First_Mail = "SgHcZomi0I56bLEsdLouE8AnEMSPMwms";
	const string Key_First_Shop = "OWBG6UjBV4BJZB9uQabseUDb5Hlnr2Iu";
	const string Key_First_Skill = "995Qu770WERfIBH7tWBB8rCheeXKMJsX";
	const string Key_Difficulty = "1LlPqnDVzQtFczRKue0vQ3fYEgQomoHS";

	const string Key_Show_Ending = "grzgYeWSOVAdya2DU35nGPNxdsQl1Nk6";

	const string Key_First_Time = "mA2fY8wGOHJW1vLN3hTXbFgfnceg4Kyc";
	const string Key_Review = "lSCoGz7b9Zq2ponXXGTzNvyDp6vpS3eC";

	/// <summary>
	/// The reward and new-tips markers are checked only for presence; the tip index itself is
	/// stored as an int.
	/// </summary>
	const string Key_Has_Reward = "VGrNwuqimTAFGkdVTkRz4jBaFWpY5PQH";
	const string Key_Has_New_Tips = "WkJdB7Y7LFQnaOgLmcMDc4twjaq525FV";
	const string Key_Tips = "LPMoTTjx1DGDufBsfq7zbA7eb79tCODv";

	/// <summary>
	/// Speed and zoom are floats, BGM, SE and movie are 1/0 ints, and arrow use is a presence flag.
	/// </summary>
	const string Key_Game_Speed = "bGy2txTqREJKW6Zq4SOONyBucmgp9rlI";
	const string Key_Game_BGM = "n2k1dqCnHf8U1kikDcHtcYCUcOAPVrGN";
	const string Key_Game_SE = "pEJ1RaKhLYEgzzWMTV0saaSfUiuOLBwq";
	const string Key_Game_Movie = "dWlmZmq4hnVCp4RQx95ns9bszSA4DOzH";
	const string Key_Use_Arrow = "oN5oCycFh9jJf9ITTREKWK5jaNgr0HRI";
	const string Key_Game_Zoom = "A8sTJLcuojZ6ix5FeFVZYVRAfuLrHfxX";

	/// <summary>
	/// Run-state keys; most hold AES-encrypted strings, while Return and Reset hold a plain int and
	/// Turn holds a GUID fragment.
	/// </summary>
	const string Key_Return = "2dcVJnLlU2phLbGfIyfwh4YIiRgIb6vH";
	const string Key_Reset = "lWHhfZ3WNCtdJD25NVylkbV5YAAbAR05";
	const string Key_Seed = "ZBDODXnj3C60ouywqqnMoXY2UdT5VfMY";
	const string Key_Hero = "iSN6a2jKGBrNGQTRtfZhdho0Gf0TF3R2";
	const string Key_Hero_Item = "ZIFcniE3ShkbfheP0LOBgrSGYPTpbFHR";
	const string Key_Hero_Equipment = "w2yPIWHbDRcUiFVlZDEg3C1JDxl0EEXp";
	const string Key_Monster = "BeNM2rIyX8DFU6paQb2FDAG8fFiqE3rv";
	const string Key_Item = "v90dig8KYFlnko7TIDkn4I3leQD5GKHu";
	const string Key_Treasure = "RjKpT1Blng1pidIbW3PDWnrwxrAQ1JP1";
	const string Key_Coin = "p7KQHV3CEMjguQmaESrQawLHzfGQVPa8";
	const string Key_Gem = "8NL4KlbbyLH1G8weYfxWDrIIribTdpqn";
	const string Key_Book = "9jgNw8xlYWWAx0J6ZQOfyYP4QYYwMbZE";
	const string Key_Floor = "mS5jOxDU83bUZIJSQ5DTXblvk7AXkwTA";
	const string Key_NextFloor = "BCK5uQutjePDl2pOdjTRteXa1RHT0EiG";
	const string Key_Turn = "agPzScNDG3p2gPVUOKX9VTK8CkzNhaUB";

	const string Key_Black_D = "IWxktGrIjWfxFhBBkcxtmvL8aNZ2xTF7";

	/// <summary>
	/// Skills 1 to 6 feed GetAttackSkill, 7 to 12 feed GetDefenseSkill and 13 to 18 feed
	/// GetSpeedSkill.
	/// </summary>
	const string Key_Skill_1 = "XXAdQUiZSYo5GzXw1fKbLn0MSTwb4017";
	const string Key_Skill_2 = "Opuh2kArPuH2lXPU7si3xb7dkeVPrDCN";
	const string Key_Skill_3 = "ledpdNdQ0dRTkVrVFSiMsHaiwqDmTZZo";
	const string Key_Skill_4 = "qAxSDyTLn6wttEN5qYavdRc5K9LD4goS";
	const string Key_Skill_5 = "BOUJBKnDREgl7LGw7C25WE16VpNJGYI4";
	const string Key_Skill_6 = "4IRZKqwhDjH16QoA1FNRSfYAdBZmLP3O";
	const string Key_Skill_7 = "saZDwK6zlRRGvXq7xcxEm2OIfOp6kkcK";
	const string Key_Skill_8 = "NCfCS1E4xPVskAcZqzmdJB4X3oDTBNQu";
	const string Key_Skill_9 = "fGRzF6eE00nePSKbQkw4SdyTVwKYbk9M";
	const string Key_Skill_10 = "ql9kwcCclx8wQBObVtI0kAuQLhqDCqqv";
	const string Key_Skill_11 = "rMhC04UdphixHDki9P1cULUSXRW0JA3E";
	const string Key_Skill_12 = "mdaT4ZPFJeB2lERZAZep1IA1pWpqg2cy";
	const string Key_Skill_13 = "DV9ktBJDWwkGtRS03Tw1Zw1LdcD20VjT";
	const string Key_Skill_14 = "KIsRWIUH82ZYg3skvNBOhxlxHSK3r0B1";
	const string Key_Skill_15 = "qcHjNxiOIMKMg9ixQeSdquP3FgaW0kSP";
	const string Key_Skill_16 = "8gxvPzT5K8TMZsfREWan9M1ACvkAyLz4";
	const string Key_Skill_17 = "VQUipR7eSNG1t0BTOdtOH0hAxjCpduJ7";
	const string Key_Skill_18 = "w7SnKgTG617jNZclTZrPq7xLJozwaPrv";

	/// <summary>
	/// Magic keys 1 to 16 are written by BuyMagic and tested by the HasMagic methods and
	/// HasSomeMagic.
	/// </summary>
	const string Key_Magic_1 = "TAf5cLS2HHGwc446m8C7T95vapheH4ma";
	const string Key_Magic_2 = "idc5pvZghwbAUcRtoxyZp0NHgc1BKKgY";
	const string Key_Magic_3 = "jKXvFwhlpVrK7KAE50sUEz2PgRJWHWe7";
	const string Key_Magic_4 = "1u86SbMvnpTFVQyg3Dbiyro4zcAnVnk3";
	const string Key_Magic_5 = "zviRSkfSh2Fl4nmyzvYTf7SObN5GbATC";
	const string Key_Magic_6 = "gW7rOGfCnKiZQVu5qX2ZfBFXXUMh3CyC";
	const string Key_Magic_7 = "8HlLoDud8v4ShIAq395fNjdOmCW7p5Gd";
	const string Key_Magic_8 = "lXgQsfCVJaFmTXTBUG21fXwVOvcxjvz8";
	const string Key_Magic_9 = "oT0rftcLG7XX6Sg2vV5ET1HLMrBvqnjx";
	const string Key_Magic_10 = "Gy3PxDMh5TYsdAytWZQbEcpicr9HwL24";
	const string Key_Magic_11 = "yBubbAZdtGUUUrlezXCq2NQj9vuj6DTP";
	const string Key_Magic_12 = "OwnYKrXJjlEfpKWpMEHV6mlitftdMHqB";
	const string Key_Magic_13 = "xtHqZhV2IAr8bIgUx9UsLg6uwqqCdjZY";
	const string Key_Magic_14 = "fto17mW9AxpqkQcerpvNjewv0hnPU0kS";
	const string Key_Magic_15 = "6CZvvEr5wa20L30xnNKGoyGIJxYOFBaY";
	const string Key_Magic_16 = "cDFEeFL4hdZAw2yvWMXSetcMEbpEJgm5";

	#region 冒険データ
	/// <summary>
	/// These run counters live only in memory and are never written to PlayerPrefs; they start at
	/// these values each time the component is created.
	/// </summary>
	int experiencePoint = 0;
	int seed = 1;
	int floor = 1;

	#endregion


	/// <summary>
	/// Stored as the underlying ints Easy 0, Nomal 1 and Hard 2, which GetDifficulty maps back to
	/// the enum.
	/// </summary>
	public enum Difficulty
	{
		Easy,Nomal,Hard
	}



	#region フィールド

	/// <summary>
	/// Returns true only on the very first call, because the key is checked before it is written
	/// and every later call finds it. Swapping the two steps would make the method always return
	/// false.
	/// </summary>
	public bool IsShowDif()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Dif);
		PlayerPrefs.SetString(Key_First_Dif, System.Guid.NewGuid().ToString("N").Substring(0,10));
		return b;
	}

	/// <summary>
	/// Same one-shot check-then-mark pattern as IsShowDif, under its own key.
	/// </summary>
	public bool IsFirstGame()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Game);
		PlayerPrefs.SetString(Key_First_Game, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	/// <summary>
	/// Same one-shot pattern; the first call returns true and every later call returns false.
	/// </summary>
	public bool IsFirstSkill()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Skill);
		PlayerPrefs.SetString(Key_First_Skill, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	public bool IsFirstShop()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Shop);
		PlayerPrefs.SetString(Key_First_Shop, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	public bool IsFirstStatus()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Status);
		PlayerPrefs.SetString(Key_First_Status, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	public bool IsFirstMagic()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Magic);
		PlayerPrefs.SetString(Key_First_Magic, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	public bool IsFirstItem()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Item);
		PlayerPrefs.SetString(Key_First_Item, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	public bool IsFirstCrystal()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Crystal);
		PlayerPrefs.SetString(Key_First_Crystal, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	public bool IsFirstMail()
	{
		var b = !PlayerPrefs.HasKey(Key_First_Mail);
		PlayerPrefs.SetString(Key_First_Mail, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		return b;
	}

	/// <summary>
	/// 難易度取得
	/// Easy 0
	/// </summary>
	/// <returns></returns>
	public Difficulty GetDifficulty()
	{
		// A missing key, or any stored value other than 0, 1 or 2, falls through to Easy.
		if (PlayerPrefs.HasKey(Key_Difficulty))
		{
			var c = PlayerPrefs.GetInt(Key_Difficulty);
			if (c == 0)
			{
				return Difficulty.Easy;
			}
			else if (c == 1)
			{
				return Difficulty.Nomal;
			}
			else if (c == 2)
			{
				return Difficulty.Hard;
			}
		}

		return Difficulty.Easy;
	}

	/// <summary>
	/// Casting the enum stores 0, 1 or 2, matching the branches in GetDifficulty.
	/// </summary>
	public void SetDifficulty(Difficulty d)
	{
		PlayerPrefs.SetInt(Key_Difficulty, (int)d);
	}

	/// <summary>
	/// True once ShowEnding has written its key; no method in this class deletes that key.
	/// </summary>
	public bool IsShowEnding()
	{
		return PlayerPrefs.HasKey(Key_Show_Ending);
	}

	public void ShowEnding()
	{
		PlayerPrefs.SetString(Key_Show_Ending, System.Guid.NewGuid().ToString("N").Substring(0, 10));
	}

	/// <summary>
	/// Unlike the IsFirst methods, this only reads the flag; ToNotFirstTime is what sets it.
	/// </summary>
	public bool IsFirstTime()
	{
		return !PlayerPrefs.HasKey(Key_First_Time);
	}

	public void ToNotFirstTime()
	{
		PlayerPrefs.SetString(Key_First_Time, System.Guid.NewGuid().ToString("N").Substring(0, 10));
	}

	/// <summary>
	/// ToReview, ToFacebook and ToTwitter each compare AddReview's counter with one exact value: 5,
	/// 10 and 15. Each is therefore true for a single count and false again once the counter moves
	/// past it.
	/// </summary>
	public bool ToReview()
	{
		if (PlayerPrefs.HasKey(Key_Review))
		{
			return PlayerPrefs.GetInt(Key_Review) == 5;
		}

		return false;
	}

	public bool ToFacebook()
	{
		if (PlayerPrefs.HasKey(Key_Review))
		{
			return PlayerPrefs.GetInt(Key_Review) == 10;
		}

		return false;
	}

	public bool ToTwitter()
	{
		if (PlayerPrefs.HasKey(Key_Review))
		{
			return PlayerPrefs.GetInt(Key_Review) == 15;
		}

		return false;
	}

	/// <summary>
	/// Starts from 0 when the key is missing, so the first call stores 1; after the fifth call
	/// ToReview returns true, and after the tenth ToFacebook does.
	/// </summary>
	public void AddReview()
	{
		int c = 0;
		if (PlayerPrefs.HasKey(Key_Review))
		{
			c = PlayerPrefs.GetInt(Key_Review);
		}
		c++;
		PlayerPrefs.SetInt(Key_Review, c);
	}

	/// <summary>
	/// Only the key's presence is checked; GetReword sets it and DeleteReword removes it.
	/// </summary>
	public bool HasReword()
	{
		if (PlayerPrefs.HasKey(Key_Has_Reward))
		{
			return true;
		}

		return false;
	}

	public void GetReword()
	{
		PlayerPrefs.SetString(Key_Has_Reward, System.Guid.NewGuid().ToString("N").Substring(0, 10));
	}

	public void DeleteReword()
	{
		PlayerPrefs.DeleteKey(Key_Has_Reward);
	}

	/// <summary>
	/// Defaults to tip 1 before any tip has been stored.
	/// </summary>
	public int GetTips()
	{
		if (PlayerPrefs.HasKey(Key_Tips))
		{
			return PlayerPrefs.GetInt(Key_Tips);
		}

		return 1;
	}

	/// <summary>
	/// Indexes up to 7 are stored as given. Above 7, the new-tips marker is written and a random
	/// index is stored instead; the int overload of Random.Range excludes its upper bound, so that
	/// index is 1 to 8. For example, SetTips(8) stores some value from 1 to 8.
	/// </summary>
	public void SetTips(int t)
	{
		if (t > 7)
		{
			PlayerPrefs.SetString(Key_Has_New_Tips, System.Guid.NewGuid().ToString("N").Substring(0, 10));
			t = UnityEngine.Random.Range(1, 9);
		}
		PlayerPrefs.SetInt(Key_Tips, t);
	}

	/// <summary>
	/// True until SetTips first receives a value above 7, since that is the only place the marker
	/// key is written.
	/// </summary>
	public bool HasNewTips()
	{
		return !PlayerPrefs.HasKey(Key_Has_New_Tips);
	}

	/// <summary>
	/// Returns 0 when no zoom has been stored.
	/// </summary>
	public float GameZoom()
	{
		if (PlayerPrefs.HasKey(Key_Game_Zoom))
		{
			return PlayerPrefs.GetFloat(Key_Game_Zoom);
		}

		return 0;
	}

	public void SetGameZoom(float v)
	{
		PlayerPrefs.SetFloat(Key_Game_Zoom, v);
	}

	/// <summary>
	/// Inverted flag: the key's presence means arrows are off, so with no key the result is true.
	/// SetUseArrow(false) writes the key, and SetUseArrow(true) deletes it.
	/// </summary>
	public bool UseArrow()
	{
		return !PlayerPrefs.HasKey(Key_Use_Arrow);
	}

	public void SetUseArrow(bool b)
	{
		if (!b)
		{
			PlayerPrefs.SetString(Key_Use_Arrow, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		}
		else
		{
			PlayerPrefs.DeleteKey(Key_Use_Arrow);
		}
	}

	public void SetMovie(bool b)
	{
		PlayerPrefs.SetInt(Key_Game_Movie, b ? 1 : 0);
	}

	/// <summary>
	/// Stored as 1 or 0, and false when nothing has been stored.
	/// </summary>
	public bool IsMovie()
	{
		if (PlayerPrefs.HasKey(Key_Game_Movie))
		{
			return PlayerPrefs.GetInt(Key_Game_Movie) == 1;
		}

		return false;
	}

	/// <summary>
	/// Defaults to 1 when unset. A stored value above 8 is read back as 8, so a stored 10 returns
	/// 8, while lower values come back unchanged.
	/// </summary>
	public float GetGameSpeed()
	{
		if (PlayerPrefs.HasKey(Key_Game_Speed))
		{
			var d = PlayerPrefs.GetFloat(Key_Game_Speed);
			if (d > 8)
			{
				d = 8;
			}
			return d;
		}

		return 1;
	}

	/// <summary>
	/// Stores the value as given; the cap of 8 is applied only by GetGameSpeed when reading.
	/// </summary>
	public void SetGameSpeed(float speed)
	{
		PlayerPrefs.SetFloat(Key_Game_Speed, speed);
	}

	/// <summary>
	/// BGM and SE both default to on when nothing is stored; after that, only a stored 1 reads as
	/// on.
	/// </summary>
	public bool IsGameBGM()
	{
		if (PlayerPrefs.HasKey(Key_Game_BGM))
		{
			return PlayerPrefs.GetInt(Key_Game_BGM) == 1;
		}

		return true;
	}

	public void SetGameBGM(bool b)
	{
		PlayerPrefs.SetInt(Key_Game_BGM, b ? 1 : 0);
	}

	public bool IsGameSE()
	{
		if (PlayerPrefs.HasKey(Key_Game_SE))
		{
			return PlayerPrefs.GetInt(Key_Game_SE) == 1;
		}

		return true;
	}

	public void SetGameSE(bool b)
	{
		PlayerPrefs.SetInt(Key_Game_SE, b ? 1 : 0);
	}

	/// <summary>
	/// Draws a fresh random value on every call and overwrites the seed field; the int overload of
	/// Random.Range gives 0 up to int.MaxValue minus 1. Nothing is persisted here, because
	/// SaveMapSeed is what stores a seed.
	/// </summary>
	public int GetSeed()
	{
		seed = UnityEngine.Random.Range(0, int.MaxValue);
		return seed;
	}
	/// <summary>
	/// Reads the in-memory counter, which is separate from the persisted value that Floor returns.
	/// </summary>
	public int GetFloor()
	{
		return floor;
	}
	public void AddFloor()
	{
		floor++;
	}
	public int GetExperiencePoint()
	{
		return experiencePoint;
	}
	public void AddExperiencePoint(int point)
	{
		experiencePoint += point;
	}

	/// <summary>
	/// Presence flag: SetBlackDungeon(true) writes the key and SetBlackDungeon(false) deletes it.
	/// </summary>
	public bool IsBlackDungeon()
	{
		return PlayerPrefs.HasKey(Key_Black_D);
	}

	public void SetBlackDungeon(bool b)
	{
		if (b)
		{
			PlayerPrefs.SetString(Key_Black_D, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		}
		else
		{
			PlayerPrefs.DeleteKey(Key_Black_D);
		}
	}

	/// <summary>
	/// Inverted flag: passing true deletes the key and passing false writes it. IsTurn is therefore
	/// true by default and again after SaveNextFloor.
	/// </summary>
	public void SaveTurn(bool turn)
	{
		if (turn)
		{
			PlayerPrefs.DeleteKey(Key_Turn);
		}
		else
		{
			PlayerPrefs.SetString(Key_Turn, System.Guid.NewGuid().ToString("N").Substring(0, 10));
		}
	}

	public bool IsTurn()
	{
		return !PlayerPrefs.HasKey(Key_Turn);
	}

	public void DeleteHero()
	{
		PlayerPrefs.DeleteKey(Key_Hero);
	}

	/// <summary>
	/// Return and Reset are presence flags; the stored 1 is never read back.
	/// </summary>
	public void Return()
	{
		PlayerPrefs.SetInt(Key_Return, 1);
	}

	public bool HasReturn()
	{
		return PlayerPrefs.HasKey(Key_Return);
	}

	public void DeleteReturn()
	{
		PlayerPrefs.DeleteKey(Key_Return);
	}

	public void Reset()
	{
		PlayerPrefs.SetInt(Key_Reset, 1);
	}

	public bool HasReset()
	{
		return PlayerPrefs.HasKey(Key_Reset);
	}

	public void DeleteReset()
	{
		PlayerPrefs.DeleteKey(Key_Reset);
	}

	/// <summary>
	/// Saves the floor's decimal text encrypted; Floor reverses this with AES.Decrypt and
	/// int.Parse.
	/// </summary>
	public void SaveFloor(int floor)
	{
		PlayerPrefs.SetString(Key_Floor, AES.Encrypt(floor.ToString()));
	}

	public void DeleteFloor()
	{
		PlayerPrefs.DeleteKey(Key_Floor);
	}

	/// <summary>
	/// Defaults to floor 1 when nothing is saved; int.Parse throws if the decrypted text is not a
	/// whole number.
	/// </summary>
	public int Floor()
	{
		if (PlayerPrefs.HasKey(Key_Floor))
		{
			return int.Parse(AES.Decrypt(PlayerPrefs.GetString(Key_Floor)));
		}

		return 1;
	}

	/// <summary>
	/// Also resets the turn flag so IsTurn reports true, then flushes PlayerPrefs to disk
	/// immediately.
	/// </summary>
	public void SaveNextFloor(int nextFloor)
	{
		PlayerPrefs.SetString(Key_NextFloor, AES.Encrypt(nextFloor.ToString()));
		SaveTurn(true);
		PlayerPrefs.Save();
	}

	public void DeleteNextFloor()
	{
		PlayerPrefs.DeleteKey(Key_NextFloor);
		PlayerPrefs.Save();

	}

	public bool HaveNextFloor()
	{
		return PlayerPrefs.HasKey(Key_NextFloor);
	}
	/// <summary>
	/// Reads without checking the key, so callers check HaveNextFloor first.
	/// </summary>
	public int NextFloor()
	{
		return int.Parse(AES.Decrypt(PlayerPrefs.GetString(Key_NextFloor)));
	}

	/// <summary>
	/// Returns 0 when no coins are saved; Gem and Book below follow the same read pattern.
	/// </summary>
	public int GetCoin()
	{
		if (PlayerPrefs.HasKey(Key_Coin))
		{
			return int.Parse(AES.Decrypt(PlayerPrefs.GetString(Key_Coin)));
		}

		return 0;
	}

	/// <summary>
	/// Decrypts the current total, adds num (a negative num subtracts), re-encrypts, flushes and
	/// returns the new total. For example, with 120 stored, AddCoin(30) stores and returns 150.
	/// </summary>
	public int AddCoin(int num)
	{
		var c = GetCoin();
		c += num;
		PlayerPrefs.SetString(Key_Coin, AES.Encrypt(c.ToString()));
		PlayerPrefs.Save();
		return c;
	}

	public void DeleteCoin()
	{
		PlayerPrefs.DeleteKey(Key_Coin);
	}

	public int GetGem()
	{
		if (PlayerPrefs.HasKey(Key_Gem))
		{
			return int.Parse(AES.Decrypt(PlayerPrefs.GetString(Key_Gem)));
		}

		return 0;
	}
	/// <summary>
	/// Same read, add, encrypt and flush sequence as AddCoin, for gems.
	/// </summary>
	public int AddGem(int num)
	{
		var c = GetGem();
		c += num;
		PlayerPrefs.SetString(Key_Gem, AES.Encrypt(c.ToString()));
		PlayerPrefs.Save();
		return c;
	}
	public void DeleteGem()
	{
		PlayerPrefs.DeleteKey(Key_Gem);
	}

	public int GetBook()
	{
		if (PlayerPrefs.HasKey(Key_Book))
		{
			return int.Parse(AES.Decrypt(PlayerPrefs.GetString(Key_Book)));
		}

		return 0;
	}
	/// <summary>
	/// Same read, add, encrypt and flush sequence as AddCoin, for books.
	/// </summary>
	public int AddBook(int num)
	{
		var c = GetBook();
		c += num;
		PlayerPrefs.SetString(Key_Book, AES.Encrypt(c.ToString()));
		PlayerPrefs.Save();
		return c;
	}
	public void DeleteBook()
	{
		PlayerPrefs.DeleteKey(Key_Book);
	}


	/// <summary>
	/// Flushes immediately instead of waiting for a later PlayerPrefs.Save.
	/// </summary>
	public void SaveMapSeed(int seed)
	{
		PlayerPrefs.SetString(Key_Seed, AES.Encrypt(seed.ToString()));

		PlayerPrefs.Save();
	}

	public void DeleteMap()
	{
		PlayerPrefs.DeleteKey(Key_Seed);
		PlayerPrefs.Save();
	}

	public bool HasMapSeed()
	{
		return PlayerPrefs.HasKey(Key_Seed);
	}

	/// <summary>
	/// Reads without checking the key, so call it only after HasMapSeed returns true.
	/// </summary>
	public int GetMapSeed()
	{
		return int.Parse(AES.Decrypt(PlayerPrefs.GetString(Key_Seed)));
	}

	/// <summary>
	/// Returns null when no hero is saved; otherwise the decrypted JSON object is returned as
	/// MiniJSON's dictionary.
	/// </summary>
	public IDictionary GetHero()
	{
		if (PlayerPrefs.HasKey(Key_Hero))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Hero));
			return (IDictionary)Json.Deserialize(s);
		}

		return null;
	}
	/// <summary>
	/// The length test treats "[]", which Save writes for an empty collection, as no data and
	/// returns null; any longer text is parsed as a JSON array.
	/// </summary>
	public IList GetMonsters()
	{
		var s = AES.Decrypt(PlayerPrefs.GetString(Key_Monster));
		if (s.Length > 2)
		{
			return (IList)Json.Deserialize(s);
		}

		return null;
	}

	public IList GetItems()
	{
		var s = AES.Decrypt(PlayerPrefs.GetString(Key_Item));
		if (s.Length > 2)
		{
			return (IList)Json.Deserialize(s);
		}

		return null;
	}

	public IList GetTreasures()
	{
		var s = AES.Decrypt(PlayerPrefs.GetString(Key_Treasure));
		if (s.Length > 2)
		{
			return (IList)Json.Deserialize(s);
		}

		return null;
	}

	/// <summary>
	/// Never returns null: the list is empty when the key is missing or holds "[]". Each array
	/// element is expected to be a JSON object, and Item.SetDictionary fills a new Item from it.
	/// </summary>
	public List<Item> GetHeroItem()
	{
		var items = new List<Item>();
		if (PlayerPrefs.HasKey(Key_Hero_Item))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Hero_Item));
			if (s.Length > 2)
			{
				IList list = (IList)Json.Deserialize(s);
				foreach (IDictionary idic in list)
				{
					Item item = new Item();
					item.SetDictionary(idic);
					items.Add(item);
				}
			}
		}

		return items;
	}

	public void DeleteHeroItem()
	{
		PlayerPrefs.DeleteKey(Key_Hero_Item);
	}

	/// <summary>
	/// Same as GetHeroItem, except each JSON object becomes an Equipment.
	/// </summary>
	public List<Equipment> GetHeroEquipment()
	{
		var equipments = new List<Equipment>();
		if (PlayerPrefs.HasKey(Key_Hero_Equipment))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Hero_Equipment));

			if (s.Length > 2)
			{
				IList list = (IList)Json.Deserialize(s);
				foreach (IDictionary idic in list)
				{
					Equipment equipment = new Equipment();
					equipment.SetDictionary(idic);
					equipments.Add(equipment);
				}
			}
		}

		return equipments;
	}

	public void DeleteHeroEquipment()
	{
		PlayerPrefs.DeleteKey(Key_Hero_Equipment);
	}
	/// <summary>
	/// Writes the hero and its item and equipment lists under three keys without flushing; Save
	/// flushes afterwards.
	/// </summary>
	public void SaveHero(Hero hero)
	{
		PlayerPrefs.SetString(Key_Hero, AES.Encrypt(hero.GetJson()));
		PlayerPrefs.SetString(Key_Hero_Item, AES.Encrypt(hero.GetItemJson()));
		PlayerPrefs.SetString(Key_Hero_Equipment, AES.Encrypt(hero.GetEquipmentJson()));
	}
	/// <summary>
	/// Copies the currency totals from the hero only while it is alive; for a dead hero the stored
	/// values stay as they were. The hero's crystals are stored under the gem key.
	/// </summary>
	public void SaveItems(Hero hero)
	{
		if (!hero.IsDie())
		{
			PlayerPrefs.SetString(Key_Coin, AES.Encrypt(hero.GetCoin().ToString()));
			PlayerPrefs.SetString(Key_Gem, AES.Encrypt(hero.GetCrystal().ToString()));
			PlayerPrefs.SetString(Key_Book, AES.Encrypt(hero.GetBook().ToString()));
		}
	}
	/// <summary>
	/// Clears the run's floor, hero items and equipment, currencies and map seed, then sets the
	/// return flag so that HasReturn reports true. DeleteMap flushes, so every deletion made before
	/// it is written to disk at that point.
	/// </summary>
	public void DieHero()
	{
		DeleteFloor();
		DeleteHeroEquipment();
		DeleteHeroItem();

		//消える
		DeleteCoin();
		DeleteBook();
		DeleteGem();
		DeleteMap();
		Return();
	}

	/// <summary>
	/// Writes a full snapshot in order: floor, hero and currencies first, then monsters, items and
	/// treasures as JSON arrays, with a single flush at the end.
	/// </summary>
	public void Save(int floor, Hero hero, List<Monster> monsters, ItemObject[] items, TreasureBox[] treasures)
	{
		SaveFloor(floor);
		SaveHero(hero);
		SaveItems(hero);

		// Each list appends every non-null entry's JSON followed by a comma, drops the final comma
		// and wraps the result in brackets. With two monsters A and B, "A,B," becomes "A,B" and
		// then "[A,B]"; with none, "[]" is stored.
		const string arrayFormat = "[{0}]";
		string json = string.Empty;
		for (int i = 0; i < monsters.Count; i++)
		{
			if (monsters[i] != null)
			{
				json += monsters[i].GetJson();
				json += ",";
			}
		}
		// Skipped when nothing was appended, so an empty list yields "[]" instead of failing on
		// Remove(-1).
		if (json.Length > 0) json = json.Remove(json.Length - 1);
		PlayerPrefs.SetString(Key_Monster, AES.Encrypt(string.Format(arrayFormat, json)));

		// Cleared before each list so the previous array's JSON is not carried into the next key.
		json = string.Empty;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] != null)
			{
				json += items[i].GetJson();
				json += ",";
			}
		}
		if (json.Length > 0) json = json.Remove(json.Length - 1);
		PlayerPrefs.SetString(Key_Item, AES.Encrypt(string.Format(arrayFormat, json)));

		json = string.Empty;
		for (int i = 0; i < treasures.Length; i++)
		{
			if (treasures[i] != null)
			{
				json += treasures[i].GetJson();
				json += ",";
			}
		}
		if (json.Length > 0) json = json.Remove(json.Length - 1);
		PlayerPrefs.SetString(Key_Treasure, AES.Encrypt(string.Format(arrayFormat, json)));

		PlayerPrefs.Save();
	}


	/// <summary>
	/// Starts at 1.0 and adds 0.1 through 0.6 for each owned skill from 1 to 6. Skills 1 and 3 give
	/// 1.4, and all six give 3.1.
	/// </summary>
	public float GetAttackSkill()
	{
		float multiplier = 1.0f;

		if (HasSkill1())
		{
			multiplier += 0.1f;
		}

		if (HasSkill2())
		{
			multiplier += 0.2f;
		}
		if (HasSkill3())
		{
			multiplier += 0.3f;
		}
		if (HasSkill4())
		{
			multiplier += 0.4f;
		}
		if (HasSkill5())
		{
			multiplier += 0.5f;
		}

		if (HasSkill6())
		{
			multiplier += 0.6f;
		}

		return multiplier;
	}

	/// <summary>
	/// Same additive scheme as GetAttackSkill, using skills 7 to 12.
	/// </summary>
	public float GetDefenseSkill()
	{
		float multiplier = 1.0f;

		if (HasSkill7())
		{
			multiplier += 0.1f;
		}
		if (HasSkill8())
		{
			multiplier += 0.2f;
		}
		if (HasSkill9())
		{
			multiplier += 0.3f;
		}
		if (HasSkill10())
		{
			multiplier += 0.4f;
		}
		if (HasSkill11())
		{
			multiplier += 0.5f;
		}
		if (HasSkill12())
		{
			multiplier += 0.6f;
		}

		return multiplier;
	}

	/// <summary>
	/// Same additive scheme, using skills 13 to 18.
	/// </summary>
	public float GetSpeedSkill()
	{
		float multiplier = 1.0f;

		if (HasSkill13())
		{
			multiplier += 0.1f;
		}
		if (HasSkill14())
		{
			multiplier += 0.2f;
		}
		if (HasSkill15())
		{
			multiplier += 0.3f;
		}
		if (HasSkill16())
		{
			multiplier += 0.4f;
		}
		if (HasSkill17())
		{
			multiplier += 0.5f;
		}
		if (HasSkill18())
		{
			multiplier += 0.6f;
		}

		return multiplier;
	}

	/// <summary>
	/// Ids 1 to 18 call their matching BuySkill method; any other id does nothing.
	/// </summary>
	public void BuySkill(int id)
	{
		if (id == 1)
		{
			BuySkill1();
		}
		else if (id == 2)
		{
			BuySkill2();
		}
		else if (id == 3)
		{
			BuySkill3();
		}
		else if (id == 4)
		{
			BuySkill4();
		}
		else if (id == 5)
		{
			BuySkill5();
		}
		else if (id == 6)
		{
			BuySkill6();
		}
		else if (id == 7)
		{
			BuySkill7();
		}
		else if (id == 8)
		{
			BuySkill8();
		}
		else if (id == 9)
		{
			BuySkill9();
		}
		else if (id == 10)
		{
			BuySkill10();
		}
		else if (id == 11)
		{
			BuySkill11();
		}
		else if (id == 12)
		{
			BuySkill12();
		}
		else if (id == 13)
		{
			BuySkill13();
		}
		else if (id == 14)
		{
			BuySkill14();
		}
		else if (id == 15)
		{
			BuySkill15();
		}
		else if (id == 16)
		{
			BuySkill16();
		}
		else if (id == 17)
		{
			BuySkill17();
		}
		else if (id == 18)
		{
			BuySkill18();
		}
	}

	/// <summary>
	/// Stores an encrypted marker unique to this skill; HasSkill1 accepts only that exact marker
	/// after decryption.
	/// </summary>
	public void BuySkill1()
	{
		PlayerPrefs.SetString(Key_Skill_1, AES.Encrypt("s1"));
	}
	/// <summary>
	/// A key that is present but decrypts to anything other than this skill's marker, such as
	/// another skill's value, counts as not owned.
	/// </summary>
	public bool HasSkill1()
	{
		if (PlayerPrefs.HasKey(Key_Skill_1))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_1));
			return s.Equals("s1");
		}

		return false;
	}
	public void BuySkill2()
	{
		PlayerPrefs.SetString(Key_Skill_2, AES.Encrypt("s2"));
	}
	public bool HasSkill2()
	{
		if (PlayerPrefs.HasKey(Key_Skill_2))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_2));
			return s.Equals("s2");
		}

		return false;
	}

	public void BuySkill3()
	{
		PlayerPrefs.SetString(Key_Skill_3, AES.Encrypt("s3"));
	}

	public bool HasSkill3()
	{
		if (PlayerPrefs.HasKey(Key_Skill_3))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_3));
			return s.Equals("s3");
		}

		return false;
	}

	public void BuySkill4()
	{
		PlayerPrefs.SetString(Key_Skill_4, AES.Encrypt("s4"));
	}

	public bool HasSkill4()
	{
		if (PlayerPrefs.HasKey(Key_Skill_4))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_4));
			return s.Equals("s4");
		}

		return false;
	}

	public void BuySkill5()
	{
		PlayerPrefs.SetString(Key_Skill_5, AES.Encrypt("s5"));
	}

	public bool HasSkill5()
	{
		if (PlayerPrefs.HasKey(Key_Skill_5))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_5));
			return s.Equals("s5");
		}

		return false;
	}

	public void BuySkill6()
	{
		PlayerPrefs.SetString(Key_Skill_6, AES.Encrypt("s6"));
	}

	public bool HasSkill6()
	{
		if (PlayerPrefs.HasKey(Key_Skill_6))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_6));
			return s.Equals("s6");
		}

		return false;
	}

	public void BuySkill7()
	{
		PlayerPrefs.SetString(Key_Skill_7, AES.Encrypt("s7"));
	}
	public bool HasSkill7()
	{
		if (PlayerPrefs.HasKey(Key_Skill_7))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_7));
			return s.Equals("s7");
		}

		return false;
	}

	public void BuySkill8()
	{
		PlayerPrefs.SetString(Key_Skill_8, AES.Encrypt("s8"));
	}
	public bool HasSkill8()
	{
		if (PlayerPrefs.HasKey(Key_Skill_8))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_8));
			return s.Equals("s8");
		}

		return false;
	}

	public void BuySkill9()
	{
		PlayerPrefs.SetString(Key_Skill_9, AES.Encrypt("s9"));
	}

	public bool HasSkill9()
	{
		if (PlayerPrefs.HasKey(Key_Skill_9))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_9));
			return s.Equals("s9");
		}

		return false;
	}

	public void BuySkill10()
	{
		PlayerPrefs.SetString(Key_Skill_10, AES.Encrypt("s10"));
	}
	public bool HasSkill10()
	{
		if (PlayerPrefs.HasKey(Key_Skill_10))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_10));
			return s.Equals("s10");
		}

		return false;
	}

	public void BuySkill11()
	{
		PlayerPrefs.SetString(Key_Skill_11, AES.Encrypt("s11"));
	}
	public bool HasSkill11()
	{
		if (PlayerPrefs.HasKey(Key_Skill_11))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_11));
			return s.Equals("s11");
		}

		return false;
	}

	public void BuySkill12()
	{
		PlayerPrefs.SetString(Key_Skill_12, AES.Encrypt("s12"));
	}
	public bool HasSkill12()
	{
		if (PlayerPrefs.HasKey(Key_Skill_12))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_12));
			return s.Equals("s12");
		}

		return false;
	}

	public void BuySkill13()
	{
		PlayerPrefs.SetString(Key_Skill_13, AES.Encrypt("s13"));
	}

	public bool HasSkill13()
	{
		if (PlayerPrefs.HasKey(Key_Skill_13))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_13));
			return s.Equals("s13");
		}

		return false;
	}

	public void BuySkill14()
	{
		PlayerPrefs.SetString(Key_Skill_14, AES.Encrypt("s14"));
	}

	public bool HasSkill14()
	{
		if (PlayerPrefs.HasKey(Key_Skill_14))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_14));
			return s.Equals("s14");
		}

		return false;
	}

	public void BuySkill15()
	{
		PlayerPrefs.SetString(Key_Skill_15, AES.Encrypt("s15"));
	}

	public bool HasSkill15()
	{
		if (PlayerPrefs.HasKey(Key_Skill_15))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_15));
			return s.Equals("s15");
		}

		return false;
	}

	public void BuySkill16()
	{
		PlayerPrefs.SetString(Key_Skill_16, AES.Encrypt("s16"));
	}

	public bool HasSkill16()
	{
		if (PlayerPrefs.HasKey(Key_Skill_16))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_16));
			return s.Equals("s16");
		}

		return false;
	}

	public void BuySkill17()
	{
		PlayerPrefs.SetString(Key_Skill_17, AES.Encrypt("s17"));
	}

	public bool HasSkill17()
	{
		if (PlayerPrefs.HasKey(Key_Skill_17))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_17));
			return s.Equals("s17");
		}

		return false;
	}

	public void BuySkill18()
	{
		PlayerPrefs.SetString(Key_Skill_18, AES.Encrypt("s18"));
	}

	public bool HasSkill18()
	{
		if (PlayerPrefs.HasKey(Key_Skill_18))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Skill_18));
			return s.Equals("s18");
		}

		return false;
	}

	/// <summary>
	/// Ids 1 to 16 call their matching BuyMagic method; any other id is ignored.
	/// </summary>
	public void BuyMagic(int id)
	{
		if (id == 1)
		{
			BuyMagic1();
		}
		else if (id == 2)
		{
			BuyMagic2();
		}
		else if (id == 3)
		{
			BuyMagic3();
		}
		else if (id == 4)
		{
			BuyMagic4();
		}
		else if (id == 5)
		{
			BuyMagic5();
		}
		else if (id == 6)
		{
			BuyMagic6();
		}
		else if (id == 7)
		{
			BuyMagic7();
		}
		else if (id == 8)
		{
			BuyMagic8();
		}
		else if (id == 9)
		{
			BuyMagic9();
		}
		else if (id == 10)
		{
			BuyMagic10();
		}
		else if (id == 11)
		{
			BuyMagic11();
		}
		else if (id == 12)
		{
			BuyMagic12();
		}
		else if (id == 13)
		{
			BuyMagic13();
		}
		else if (id == 14)
		{
			BuyMagic14();
		}
		else if (id == 15)
		{
			BuyMagic15();
		}
		else if (id == 16)
		{
			BuyMagic16();
		}
	}
	/// <summary>
	/// Same marker scheme as the skills, with "m1" to "m16" as the encrypted values.
	/// </summary>
	public void BuyMagic1()
	{
		PlayerPrefs.SetString(Key_Magic_1, AES.Encrypt("m1"));
	}
	public bool HasMagic1()
	{
		if (PlayerPrefs.HasKey(Key_Magic_1))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_1));
			return s.Equals("m1");
		}

		return false;
	}

	public void BuyMagic2()
	{
		PlayerPrefs.SetString(Key_Magic_2, AES.Encrypt("m2"));
	}
	public bool HasMagic2()
	{
		if (PlayerPrefs.HasKey(Key_Magic_2))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_2));
			return s.Equals("m2");
		}

		return false;
	}
	public void BuyMagic3()
	{
		PlayerPrefs.SetString(Key_Magic_3, AES.Encrypt("m3"));
	}
	public bool HasMagic3()
	{
		if (PlayerPrefs.HasKey(Key_Magic_3))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_3));
			return s.Equals("m3");
		}

		return false;

	}
	public void BuyMagic4()
	{
		PlayerPrefs.SetString(Key_Magic_4, AES.Encrypt("m4"));
	}
	public bool HasMagic4()
	{
		if (PlayerPrefs.HasKey(Key_Magic_4))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_4));
			return s.Equals("m4");
		}

		return false;
	}
	public void BuyMagic5()
	{
		PlayerPrefs.SetString(Key_Magic_5, AES.Encrypt("m5"));
	}
	public bool HasMagic5()
	{
		if (PlayerPrefs.HasKey(Key_Magic_5))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_5));
			return s.Equals("m5");
		}

		return false;
	}
	public void BuyMagic6()
	{
		PlayerPrefs.SetString(Key_Magic_6, AES.Encrypt("m6"));
	}
	public bool HasMagic6()
	{
		if (PlayerPrefs.HasKey(Key_Magic_6))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_6));
			return s.Equals("m6");
		}

		return false;
	}
	public void BuyMagic7()
	{
		PlayerPrefs.SetString(Key_Magic_7, AES.Encrypt("m7"));
	}
	public bool HasMagic7()
	{
		if (PlayerPrefs.HasKey(Key_Magic_7))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_7));
			return s.Equals("m7");
		}

		return false;
	}
	public void BuyMagic8()
	{
		PlayerPrefs.SetString(Key_Magic_8, AES.Encrypt("m8"));
	}
	public bool HasMagic8()
	{
		if (PlayerPrefs.HasKey(Key_Magic_8))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_8));
			return s.Equals("m8");
		}

		return false;
	}

	public void BuyMagic9()
	{
		PlayerPrefs.SetString(Key_Magic_9, AES.Encrypt("m9"));
	}
	public bool HasMagic9()
	{
		if (PlayerPrefs.HasKey(Key_Magic_9))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_9));
			return s.Equals("m9");
		}

		return false;
	}

	public void BuyMagic10()
	{
		PlayerPrefs.SetString(Key_Magic_10, AES.Encrypt("m10"));
	}

	public bool HasMagic10()
	{
		if (PlayerPrefs.HasKey(Key_Magic_10))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_10));
			return s.Equals("m10");
		}

		return false;
	}
	public void BuyMagic11()
	{
		PlayerPrefs.SetString(Key_Magic_11, AES.Encrypt("m11"));
	}
	public bool HasMagic11()
	{
		if (PlayerPrefs.HasKey(Key_Magic_11))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_11));
			return s.Equals("m11");
		}

		return false;
	}
	public void BuyMagic12()
	{
		PlayerPrefs.SetString(Key_Magic_12, AES.Encrypt("m12"));
	}
	public bool HasMagic12()
	{
		if (PlayerPrefs.HasKey(Key_Magic_12))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_12));
			return s.Equals("m12");
		}

		return false;
	}
	public void BuyMagic13()
	{
		PlayerPrefs.SetString(Key_Magic_13, AES.Encrypt("m13"));
	}
	public bool HasMagic13()
	{
		if (PlayerPrefs.HasKey(Key_Magic_13))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_13));
			return s.Equals("m13");
		}

		return false;
	}
	public void BuyMagic14()
	{
		PlayerPrefs.SetString(Key_Magic_14, AES.Encrypt("m14"));
	}
	public bool HasMagic14()
	{
		if (PlayerPrefs.HasKey(Key_Magic_14))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_14));
			return s.Equals("m14");
		}

		return false;
	}
	public void BuyMagic15()
	{
		PlayerPrefs.SetString(Key_Magic_15, AES.Encrypt("m15"));
	}
	public bool HasMagic15()
	{
		if (PlayerPrefs.HasKey(Key_Magic_15))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_15));
			return s.Equals("m15");
		}

		return false;
	}

	public void BuyMagic16()
	{
		PlayerPrefs.SetString(Key_Magic_16, AES.Encrypt("m16"));
	}

	public bool HasMagic16()
	{
		if (PlayerPrefs.HasKey(Key_Magic_16))
		{
			var s = AES.Decrypt(PlayerPrefs.GetString(Key_Magic_16));
			return s.Equals("m16");
		}

		return false;
	}

	/// <summary>
	/// The || chain stops at the first owned magic, so it decrypts only as many keys as it needs.
	/// </summary>
	public bool HasSomeMagic()
	{
		return HasMagic1() || HasMagic2() || HasMagic3() || HasMagic4() || HasMagic5() || HasMagic6() || HasMagic7() || HasMagic8() || HasMagic9() || HasMagic10() || HasMagic11() || HasMagic12() || HasMagic13() || HasMagic14() || HasMagic15() || HasMagic16();
	}

	#endregion

	void Awake()
	{

	}
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
