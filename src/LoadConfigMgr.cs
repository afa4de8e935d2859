/*
 * Reads three tables in Awake, when the first use of Instance creates the manager. Each table is a
 * JSON array of objects in StreamingAssets, which JSONReader turns into typed rows, keyed here by
 * ID or SDK key. ReadTable is static and is also used by PrizeDataMgr. A missing file makes
 * ReadAllText throw, and a file that is not an array decodes to null, so the foreach over it
 * throws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's config tables, read from JSON arrays of rows in StreamingAssets.
/// </summary>
public class LoadConfigMgr : ISingleton<LoadConfigMgr> {

	public Dictionary<int, SuperGiftConfigData> mDicSuperGiftData = new Dictionary<int, SuperGiftConfigData>();
	public Dictionary<string, ItemData> mDicItemDataSDKKey = new Dictionary<string, ItemData>();
	public Dictionary<int, CharacterNameTagConfigData> mCharacterNameTagConfigData = new Dictionary<int, CharacterNameTagConfigData>();

	void Awake()
	{
		foreach (SuperGiftConfigData data in ReadTable("SuperGift.json", typeof(SuperGiftConfigData)))
		{
			// Add throws ArgumentException on a repeated ID, which stops Awake before the later
			// tables load.
			mDicSuperGiftData.Add(data.nID, data);
		}
		foreach (ItemData data in ReadTable("Item.json", typeof(ItemData)))
		{
			// Keys are SDK keys such as those that ShopConfig builds for a character's unlock,
			// "unlock_character_" + ID, with "_off" for the discounted product.
			mDicItemDataSDKKey.Add(data.strSDKKey, data);
		}
		foreach (CharacterNameTagConfigData data in ReadTable("CharacterNameTag.json", typeof(CharacterNameTagConfigData)))
		{
			mCharacterNameTagConfigData.Add(data.nID, data);
		}
	}

	public static ArrayList ReadTable(string fileName, Type t)
	{
		string text = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, fileName));
		// jsonDecode gives Hashtable objects and ArrayList arrays, the types JSONReader reads.
		return new JSONReader().GetArrayFromRawArrayWithType(MiniJSON2.jsonDecode(text) as ArrayList, t);
	}
}

public class SuperGiftConfigData : IBaseDataObject {
	public int nID {get;set;}
	public int nAwardID {get;set;}
	// Tenths of the price paid; under 10 is a discount.
	public int nDiscountValue {get;set;}
}

public class ItemData : IBaseDataObject {
	public string strSDKKey {get;set;}
	public int nPrice {get;set;}
	// For a character's unlock item, the award whose discount applies.
	public int nPropFuctionValue {get;set;}
}

public class CharacterNameTagConfigData : IBaseDataObject {
	public int nID {get;set;}
	public string strIcon {get;set;}
	public int nCharacterId {get;set;}
}
