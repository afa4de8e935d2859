/*
 * Holds one profile, read lazily from GameProfile.txt under persistentDataPath on first access.
 * Deserialize clears all state before reading, so a missing or rejected file leaves an empty
 * profile with 0 coins. Serialize always writes the whole state, wrapped by SaveLoad under "data".
 * AddCharacterNameTag saves at once, while coins changed through PlayerStats reach the file only
 * at the next Serialize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's profile: coins, characters and name tags, kept in GameProfile.txt as
/// {"data":{"coins":0,"characters":{"ID":{"unlocked":true}},"nameTags":{"ID":COUNT}}}.
/// </summary>
public class GameProfile {

	private const string SaveFilePath = "GameProfile.txt";
	private static GameProfile mSharedInstance;

	public PlayerStats Player = new PlayerStats();
	private Dictionary<int, CharacterStats> mCharacters = new Dictionary<int, CharacterStats>();
	private Dictionary<int, int> mNameTags = new Dictionary<int, int>();

	/// <summary>
	/// Later reads return the same object even if the file changes on disk. Reloading takes an
	/// explicit Deserialize, as each test's constructor does.
	/// </summary>
	public static GameProfile SharedInstance
	{
		get
		{
			if (mSharedInstance == null)
			{
				mSharedInstance = new GameProfile();
				mSharedInstance.Deserialize();
			}
			return mSharedInstance;
		}
	}

	// Null for a character that the profile does not hold.
	public CharacterStats GetActiveCharacterForID(int characterId)
	{
		CharacterStats stats = null;
		mCharacters.TryGetValue(characterId, out stats);
		return stats;
	}

	public void AddCharacterNameTag(int tagId, int count)
	{
		int have = 0;
		// A tag the profile lacks counts from 0: adding 2 stores 2, and adding 2 again stores 4.
		mNameTags.TryGetValue(tagId, out have);
		mNameTags[tagId] = have + count;
		// Each add rewrites the whole file, coins and characters included.
		Serialize();
	}

	public void Serialize()
	{
		var characters = new Dictionary<string, object>();
		foreach (var item in mCharacters)
		{
			// JSON object keys are strings, so IDs are written as text and read back with
			// int.Parse.
			characters.Add(item.Key.ToString(), new Dictionary<string, object> { { "unlocked", item.Value.unlocked } });
		}
		var nameTags = new Dictionary<string, object>();
		foreach (var item in mNameTags)
		{
			nameTags.Add(item.Key.ToString(), item.Value);
		}
		var dict = new Dictionary<string, object>();
		dict.Add("coins", Player.coins);
		dict.Add("characters", characters);
		dict.Add("nameTags", nameTags);
		// WriteAllText replaces the file and needs the persistent folder to exist.
		File.WriteAllText(GetFullSaveFilePath(), MiniJSON.Json.Serialize(SaveLoad.Save(dict)));
	}

	/// <summary>
	/// Reads the profile anew from GameProfile.txt; with no valid file the profile is empty.
	/// </summary>
	public void Deserialize()
	{
		Player = new PlayerStats();
		mCharacters.Clear();
		mNameTags.Clear();
		string strPath = GetFullSaveFilePath();
		if (!File.Exists(strPath))
		{
			return;
		}
		// With "as", both text that does not decode and a top level that is not an object give
		// null, which SaveLoad.Load rejects.
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(File.ReadAllText(strPath)) as Dictionary<string, object>;
		if (!SaveLoad.Load(dict))
		{
			Debug.LogError("GameProfile.txt is not a valid save.");
			return;
		}
		// Load has already checked that "data" is a Dictionary<string, object>, so this cast
		// holds.
		Dictionary<string, object> data = (Dictionary<string, object>)dict["data"];
		object value;
		if (data.TryGetValue("coins", out value))
		{
			// Decoded numbers arrive as long or double. Convert.ToInt32 rounds a double half to
			// even and throws OverflowException beyond the int range.
			Player.coins = JSONTools.ReadInt(value);
		}
		if (data.TryGetValue("characters", out value))
		{
			foreach (var item in (Dictionary<string, object>)value)
			{
				var stats = (Dictionary<string, object>)item.Value;
				// A missing "unlocked" key counts as false. A non-bool value throws
				// InvalidCastException, and a non-numeric key throws FormatException.
				mCharacters.Add(int.Parse(item.Key), new CharacterStats { unlocked = stats.ContainsKey("unlocked") && (bool)stats["unlocked"] });
			}
		}
		if (data.TryGetValue("nameTags", out value))
		{
			foreach (var item in (Dictionary<string, object>)value)
			{
				mNameTags.Add(int.Parse(item.Key), JSONTools.ReadInt(item.Value));
			}
		}
	}

	private string GetFullSaveFilePath()
	{
		return Application.persistentDataPath + Path.DirectorySeparatorChar + SaveFilePath;
	}
}

public class PlayerStats {

	public int coins {get;set;}

	/// <summary>
	/// Only coins change, and only for the coin type. reason and detail are not used here, and
	/// nothing is saved.
	/// </summary>
	public void AddGameMoney(eItemType type, int count, string reason, string detail)
	{
		if (type == eItemType.ItemType_Coin)
		{
			coins += count;
		}
	}
}

public class CharacterStats {
	public bool unlocked {get;set;}
}

public enum eItemType {
	ItemType_Coin,
}
