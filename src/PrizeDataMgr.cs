/*
 * Reads Prize.json in Awake and keeps the rows by ID, and GetPrizeDataById gives null for an
 * unknown ID. The first pass leaves each row's nPrizeItem as the raw decoded list, so a second
 * pass turns it into PrizeItem objects.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The prize table: each prize's goods with their draw ranges out of 1 to 10000.
/// </summary>
public class PrizeDataMgr : ISingleton<PrizeDataMgr> {

	private Dictionary<int, PrizeConfigData> mPrizes = new Dictionary<int, PrizeConfigData>();

	void Awake()
	{
		JSONReader json = new JSONReader();
		foreach (PrizeConfigData data in LoadConfigMgr.ReadTable("Prize.json", typeof(PrizeConfigData)))
		{
			// The raw list of Hashtable rows becomes PrizeItem objects, with null for an element
			// that is not an object. A row that has no nPrizeItem keeps null.
			data.nPrizeItem = json.GetArrayFromRawArrayWithType(data.nPrizeItem, typeof(PrizeItem));
			mPrizes.Add(data.nID, data);
		}
	}

	public PrizeConfigData GetPrizeDataById(int id)
	{
		PrizeConfigData data = null;
		mPrizes.TryGetValue(id, out data);
		return data;
	}
}

public class PrizeConfigData : IBaseDataObject {
	public int nID {get;set;}
	public ArrayList nPrizeItem {get;set;}
}

public class PrizeItem : IBaseDataObject {
	public int nGoodsID {get;set;}
	public int nGoodsNum {get;set;}
	public int nProbabilityMin {get;set;}
	public int nProbabilityMax {get;set;}
}
