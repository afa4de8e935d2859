/*
 * Keeps per-award settings for a spinning-turn effect and a gift-box discount, keyed by prize_id,
 * and answers lookups about them and about character unlock prices. On Awake the table is loaded
 * from a JSON save file in persistent storage; if nothing usable is loaded, the built-in
 * defaultConfig is parsed instead. DownloadNow posts a request, and a non-empty server reply
 * replaces the table through HandleData. HandleData always saves the new table to the file. Turn
 * and discount checks combine a record's switch flag with a start/end window compared against
 * ServerTime's current timestamp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DiscountPackageManager : ISingleton<DiscountPackageManager> {

	private const string SaveFilePath = "DiscountPackage.txt";
	/// <summary>
	/// Keyed by prize_id, so two records with the same prize_id make Dictionary.Add throw in both
	/// HandleData and Deserialize. Stays null until a load or reply fills it, and every lookup
	/// checks for null.
	/// </summary>
	private Dictionary<int,DiscountPackageItemDataStruct> mData;
	/// <summary>
	/// Set when a request is posted and cleared in the reply callback, so a second DownloadNow
	/// while waiting posts nothing.
	/// </summary>
	private bool isDownloading;

	private string DiscountPackage_Url = GlobalConfig.SERVER_URL + "activity/dis_turn_gift";

	private string defaultConfig = "{\"data\":[{\"id\":1,\"prize_id\":6005,\"turn_time\":5,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":0,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":2,\"prize_id\":6003,\"turn_time\":5,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":1,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":3,\"prize_id\":6004,\"turn_time\":5,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":1,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":4,\"prize_id\":6010,\"turn_time\":5,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":1,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":5,\"prize_id\":6011,\"turn_time\":5,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":1,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":6,\"prize_id\":6012,\"turn_time\":5,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":0,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":7,\"prize_id\":6013,\"turn_time\":5,\"texiao_show\":1,\"turn_switch\":1,\"discount_switch\":0,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":8,\"prize_id\":10001,\"turn_time\":5,\"texiao_show\":1,\"turn_switch\":1,\"discount_switch\":0,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":9,\"prize_id\":10002,\"turn_time\":5,\"texiao_show\":1,\"turn_switch\":1,\"discount_switch\":0,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540},{\"id\":10,\"prize_id\":6009,\"turn_time\":5,\"texiao_show\":1,\"turn_switch\":0,\"discount_switch\":1,\"turn_start_time\":1427817600,\"turn_end_time\":1483113540,\"discount_start_time\":1427817600,\"discount_end_time\":1483113540}],\"ret\":0,\"error_code\":0,\"msg\":\"ok\",\"server_time\":1437495632}";

	void Awake()
	{
		Deserialize();

		// The default table is used only when the save file is missing, rejected by SaveLoad.Load,
		// or holds no records. Because HandleData saves, the default is then written to disk.
		if (mData == null || mData.Count <= 0)
		{
			//如果无存档或者本地存档解析失败，使用初始配置
			JSONReader	json = new JSONReader();
			Hashtable t = (Hashtable)MiniJSON2.jsonDecode(defaultConfig);
			ArrayList ary = json.GetArrayFromRawArrayWithType((ArrayList)t["data"], typeof(DiscountPackageItemDataStruct));
			
			if (ary != null && ary.Count > 0)
			{
				HandleData(ary);
			}
		}
	}

	public void DownloadNow()
	{
		if (!isDownloading)
		{
			Hashtable ht = new Hashtable();
			ht.Add("channel_id", SkyNet.getChannelId());
			ht.Add("plat_id", GlobalConfig.PlatformID);
			ht.Add("uid", PlayerInfoDataMgr.g_Udid.ToString());
			ht.Add("version",GlobalConfig.GetVersion());

			LoadingNetDataMgr.shareInstance().PostMessage(DiscountPackage_Url, DelegateDiscountPackageData, ht);
			isDownloading = true;
		}
	}

	private void DelegateDiscountPackageData(Hashtable ht)
	{
		if(ht == null)
		{
			Debug.LogError("got not response from server for discountpackage.");
		}
		else if(int.Parse(ht["error_code"].ToString()) == 0)//获取服务端数据正常
		{
			JSONReader	json = new JSONReader();
			
			if(ht["data"] != null)
			{
				ArrayList rawArrayList = (ArrayList)ht["data"];
				ArrayList ary = json.GetArrayFromRawArrayWithType(rawArrayList, typeof(DiscountPackageItemDataStruct));
				
				if(ary != null && ary.Count > 0)
				{
					HandleData(ary);
				}
			}
		}
		else
		{
			Debug.LogError("got response from server for discountpackage with error_code : " + ht["error_code"].ToString());
		}

		// The flag is cleared on null, error and success replies alike, so a later DownloadNow can
		// retry.
		isDownloading = false;
	}

	public void Serialize() 
	{
		var dict = new Dictionary<string, object> ();

		// With no table loaded, nothing is written and any existing save file is kept.
		if (mData == null) 
		{
			return;
		}

		List<object> list = new List<object> ();
		foreach (var item in mData) {
			list.Add(item.Value.ToDict());
		}

		dict.Add("DiscountPackageData", list);

		// The record list is passed through SaveLoad.Save, and Deserialize expects that wrapper:
		// it checks it with SaveLoad.Load and reads the records from its "data" entry.
		Dictionary<string, object> totalData = SaveLoad.Save (dict);
		string data = MiniJSON.Json.Serialize (totalData);
		string strPath = GetFullSaveFilePath (SaveFilePath);
		try 
		{
			// File.CreateText overwrites any earlier save file. A write failure is only logged,
			// and GC.Collect still runs afterwards.
			using (StreamWriter outfile = File.CreateText (strPath)) 
			{
				outfile.WriteLine(data);
				outfile.Close();
			}
		}
		catch(System.Exception ex)
		{
			Debug.LogError("failed to save discountpackage : " + ex.ToString());
		}
		System.GC.Collect();
	}

	private string GetFullSaveFilePath(string strPath = SaveFilePath)
	{
		string path = Application.persistentDataPath + Path.DirectorySeparatorChar + strPath;
		return path;
	}

	public void Deserialize() 
	{
		string strPath = GetFullSaveFilePath (SaveFilePath);
		if (!File.Exists (strPath)) 
		{
			return;
		}

		using(StreamReader sr = File.OpenText(strPath))
		{
			string json = sr.ReadToEnd();

			// Records are rebuilt through the DiscountPackageItemDataStruct dictionary
			// constructor, which reads the same keys that ToDict writes.
			Dictionary<string, object> dict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (!SaveLoad.Load (dict)) 
			{
				return;
			}

			Dictionary<string, object> data = dict["data"] as Dictionary<string, object>;

			if (data.ContainsKey ("DiscountPackageData"))
			{
				List<object> pArray = data["DiscountPackageData"] as List<object>;
				if(pArray != null)
				{
					if (mData != null)
					{
						// The table is cleared only once a record list is found, so a file without
						// "DiscountPackageData" leaves the current data in place.
						mData.Clear();
					}
					else
					{
						mData =  new Dictionary<int,DiscountPackageItemDataStruct>();
					}

					foreach(object pObj in pArray)
					{
						Dictionary<string, object> pDict = pObj as Dictionary<string, object>;
						var pData = new DiscountPackageItemDataStruct(pDict);
						mData.Add(pData.prize_id,pData);
					}
				}
			}
		}
	}

	void HandleData(ArrayList tmp)
	{
		if (mData == null)
		{
			mData = new Dictionary<int, DiscountPackageItemDataStruct>();
		}
		else
		{
			mData.Clear();
		}

		// Null entries from the JSON reader are skipped. The table is replaced completely, not
		// merged, before it is saved.
		foreach(DiscountPackageItemDataStruct ds in tmp)
		{	
			if(ds == null)
			{
				continue;
			}

			mData.Add(ds.prize_id,ds);
		}

		Serialize();
	}

	public bool isAwardTurn(int awardId)
	{
		DiscountPackageItemDataStruct ds = null;
		if (mData != null && mData.TryGetValue(awardId,out ds))
		{
			return ds.isTurn;
		}

		return false;
	}

	public int getTurnTimeByAwardId(int awardId)
	{
		DiscountPackageItemDataStruct ds = null;
		if (mData != null && mData.TryGetValue(awardId,out ds))
		{
			return ds.turn_time;
		}

		// Awards with no record fall back to a turn time of 5, the same value every entry in
		// defaultConfig uses.
		return 5;
	}

	public bool isShowTurnEffect(int awardId)
	{
		DiscountPackageItemDataStruct ds = null;
		if (mData != null && mData.TryGetValue(awardId,out ds))
		{
			// Any nonzero texiao_show counts as true.
			return ds.texiao_show != 0;
		}

		return false;
	}

	//价格是否打折
	public bool IsAwardDiscount(int awardId)
	{
		DiscountPackageItemDataStruct ds = null;
		if (mData != null && mData.TryGetValue(awardId,out ds))
		{
			// Two conditions are needed: the record's discount window must be open, and the first
			// super gift entry whose nAwardID matches must have nDiscountValue below 10. For
			// example, a value of 8 gives true and 10 gives false. If no gift entry matches, the
			// result is false.
			if(ds.isDiscount)
			{
				foreach(KeyValuePair<int,SuperGiftConfigData> item in LoadConfigMgr.Instance.mDicSuperGiftData)
				{
					if(item.Value.nAwardID == awardId)
						return item.Value.nDiscountValue < 10;
				}
			}
		}
		return false;
	}

	//角色解锁钻石价格是否打折
	public bool IsCharacterDiscount(int characterId)
	{
        // The character's product id selects an item, and that item's nPropFuctionValue is used as
        // the award id passed to IsAwardDiscount.
        string strSDKKey = ShopConfig.GetProductIdByCharacterId(characterId);
        ItemData itemData = null;
        if (LoadConfigMgr.Instance.mDicItemDataSDKKey.TryGetValue(strSDKKey, out itemData))
        {
            return IsAwardDiscount(itemData.nPropFuctionValue);
        }

        return false;
	}

    //获取角色原始价格
    public float GetOriginalCharacterUnlockPrice(int characterId)
    {
        string strSDKKey = ShopConfig.GetProductIdByCharacterId(characterId);
        ItemData itemData = null;
        if (LoadConfigMgr.Instance.mDicItemDataSDKKey.TryGetValue(strSDKKey, out itemData))
        {
            // Returns 0 when the character's product id has no item.
            return itemData.nPrice;
        }
        return 0f;
    }

    public float GetCharacterUnlockPrice(int characterId)
    {
        // Chooses between two separate item entries: the normal product id and the one from
        // GetProductIdByCharacterIdOff. The discounted price is not calculated from the original.
        bool isDiscount = IsCharacterDiscount(characterId);
        if (!isDiscount)
        {
            return GetOriginalCharacterUnlockPrice(characterId);
        }
        
        return GetCharacterOffUnLockPrice(characterId);
    }

	//获取角色打折后的解锁价格
	public float GetCharacterOffUnLockPrice(int characterId)
	{
        // Uses the discounted product id. It returns 0 when no item exists, even if
        // IsCharacterDiscount returned true.
        string strSDKKey = ShopConfig.GetProductIdByCharacterIdOff(characterId);
        ItemData itemData = null;
        if (LoadConfigMgr.Instance.mDicItemDataSDKKey.TryGetValue(strSDKKey, out itemData))
        {
            return itemData.nPrice;
        }
        
        return 0f;
	}
}

/// <summary>
/// One award's settings. Any key missing from the source dictionary keeps the zero set by Reset, so
/// a record with no switches or times is always off.
/// </summary>
class DiscountPackageItemDataStruct : IBaseDataObject
{
	public DiscountPackageItemDataStruct()
	{
		Reset();
	}

	public DiscountPackageItemDataStruct(Dictionary<string, object> m)
	{
		Reset();

		if (m == null)
		{
			return;
		}

		if(m.ContainsKey("id"))
		{
			id = JSONTools.ReadInt(m["id"]);
		}

		if(m.ContainsKey("prize_id"))
		{
			prize_id = JSONTools.ReadInt(m["prize_id"]);
		}

		if(m.ContainsKey("turn_time"))
		{
			turn_time = JSONTools.ReadInt(m["turn_time"]);
		}

		if(m.ContainsKey("texiao_show"))
		{
			texiao_show = JSONTools.ReadInt(m["texiao_show"]);
		}

		if(m.ContainsKey("discount_switch"))
		{
			discount_switch = JSONTools.ReadInt(m["discount_switch"]);
		}

		if(m.ContainsKey("turn_switch"))
		{
			turn_switch = JSONTools.ReadInt(m["turn_switch"]);
		}

		if(m.ContainsKey("turn_start_time"))
		{
			turn_start_time = JSONTools.ReadUInt(m["turn_start_time"]);
		}

		if(m.ContainsKey("turn_end_time"))
		{
			turn_end_time = JSONTools.ReadUInt(m["turn_end_time"]);
		}

		if(m.ContainsKey("discount_start_time"))
		{
			discount_start_time = JSONTools.ReadUInt(m["discount_start_time"]);
		}

		if(m.ContainsKey("discount_end_time"))
		{
			discount_end_time = JSONTools.ReadUInt(m["discount_end_time"]);
		}
	}

	public int id {get;set;}

	//关联获得物品id
	public int prize_id {get;set;}

	//转盘循环时间
	public int turn_time {get;set;}

	//转盘显示
	public int texiao_show {get;set;}  
	
	//礼盒打折开关
	public int discount_switch {get;set;}

	//转盘开关
	public int turn_switch {get;set;}

	//转盘开始时间
	public uint turn_start_time {get;set;}

	//转盘结束时间
	public uint turn_end_time {get;set;}

	//礼盒打折开始时间
	public uint discount_start_time {get;set;}

	//礼盒打折结束时间
	public uint discount_end_time {get;set;}

	/// <summary>
	/// Writes exactly the keys the dictionary constructor reads, so Serialize followed by
	/// Deserialize rebuilds the same values.
	/// </summary>
	public Dictionary<string, object> ToDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("id", id);
		dict.Add("prize_id", prize_id);
		dict.Add("turn_time", turn_time);
		dict.Add("texiao_show", texiao_show);
		dict.Add("discount_switch", discount_switch);
		dict.Add("turn_switch", turn_switch);
		dict.Add("turn_start_time", turn_start_time);
		dict.Add("turn_end_time", turn_end_time);
		dict.Add("discount_start_time", discount_start_time);
		dict.Add("discount_end_time", discount_end_time);
		return dict;
	}
	
	private void Reset()
	{
		turn_switch = 0;
		discount_switch = 0;
		texiao_show = 0;
		turn_time = 0;
		prize_id = 0;
		id = 0;

		discount_end_time = 0;
		discount_start_time = 0;
		turn_end_time = 0;
		turn_start_time = 0;
	}

	//是否开启转盘动画
	public bool isTurn
	{
		get
		{
			// Both ends of the window are inclusive. For example, with turn_start_time 100,
			// turn_end_time 200 and a current timestamp of 200, the result is true as long as
			// turn_switch is nonzero.
			return turn_switch != 0 && 
				ServerTime.Instance.currentTimeStamp >= turn_start_time &&
				ServerTime.Instance.currentTimeStamp <= turn_end_time;
		}
	}

	//是否开启礼盒打折
	public bool isDiscount
	{
		get
		{
			// Uses the same inclusive-window rule as isTurn, but with the discount switch and
			// discount times.
			return discount_switch != 0 && 
				ServerTime.Instance.currentTimeStamp >= discount_start_time &&
				ServerTime.Instance.currentTimeStamp <= discount_end_time;
		}
	}
}
