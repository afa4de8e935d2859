/*
 * Fetches the server's double-gold setting, a rate and a list of daily time windows, and answers
 * whether the current server time falls inside one of those windows. Until a reply with at least
 * one item arrives, IsDoubleGoldState returns false and openRate keeps its default of 2.
 */
using UnityEngine;
using System.Collections;
using System;

public class DoubleGoldManager : ISingleton<DoubleGoldManager> {

	private bool isDownloaded;
	private string[] opentimeArr;
    
    private float openRate_ = 2;
	
	private string DoubleGold_Url = GlobalConfig.SERVER_URL + "activity/getGoldDoubleInfo";
    
    public float openRate{
        get{ return openRate_;}
        set{
            if (openRate_ != value) {
                openRate_ = value;
            }
        }
    }
    

	void Start()
	{
	
	}
	
    void Update()
    {
        
    }
    
    // 是否双倍金币状态
	public bool IsDoubleGoldState()
	{
        

		// Only a successful reply with at least one item sets isDownloaded. Null replies and error
		// replies leave it unchanged.
		if (!isDownloaded)
		{
			return false;
		}

		if (opentimeArr == null)
		{
			return false;
		}

		DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		DateTime now = dt.AddSeconds(ServerTime.Instance.currentTimeStamp);
		// The server timestamp is shifted by a fixed 8 hours, so the windows are read on that
		// clock, not on the device's local time.
		now = now.AddHours(8);
		for (int i = 0; i < opentimeArr.Length; ++i)
		{
			string[] oneArr = opentimeArr[i].Split('-');
			// Entries that do not split into exactly two parts on '-' are skipped.
			if (oneArr.Length == 2)
			{
				// Only the time of day is parsed and put on now's date; for example "10:00-12:00"
				// covers 10:00 to 12:00 of the server's day. A window that crosses midnight never
				// matches, and a badly formed time throws.
				DateTime start = now.Date + DateTime.Parse(oneArr[0]).TimeOfDay;
				DateTime end = now.Date + DateTime.Parse(oneArr[1]).TimeOfDay;

				if (now >= start && now <= end)
				{
					return true;
				}
			}
			
		}
		

		return false;
	}

	/// <summary>
	/// Unlike the discount manager, this has no in-flight guard, so each call posts a new request.
	/// </summary>
	public void DownloadNow()
	{
		Hashtable ht = new Hashtable();
		ht.Add("channel_id", SkyNet.getChannelId());
		ht.Add("plat_id", GlobalConfig.PlatformID);
		ht.Add("uid", PlayerInfoDataMgr.g_Udid.ToString());
		ht.Add("version",GlobalConfig.GetVersion());
		
		LoadingNetDataMgr.shareInstance().PostMessage(DoubleGold_Url, DelegateDoublegoldData, ht);
	}

	private void DelegateDoublegoldData(Hashtable ht)
	{
		if(ht == null)
		{
			Debug.LogError("got not response from server for announcement.");
		}
		else if(int.Parse(ht["error_code"].ToString()) == 0)//获取服务端数据正常
		{
			JSONReader	json = new JSONReader();

			if (ht["data"] == null)
			{
				return;
			}

			Hashtable rawHt = (Hashtable)ht["data"];

			if (rawHt != null)
			{
				ArrayList rawArrayList = (ArrayList)rawHt["gold_double"];
				if (rawArrayList == null)
				{
					return;
				}

				ArrayList ary = json.GetArrayFromRawArrayWithType(rawArrayList, typeof(GoldDoubleItem));
								
				if(ary != null && ary.Count > 0)
				{
					// Only the first item is used. Its open_time_slot is split on ';' into
					// windows, so "10:00-12:00;18:00-20:00" gives two windows.
					GoldDoubleItem gitem = (GoldDoubleItem)ary[0];
					string oneTime = gitem.open_time_slot;
                    openRate = gitem.open_rate;
					opentimeArr = oneTime.Split(';');
								
					isDownloaded = true;
				}
			}
		}
		else
		{
			Debug.LogError("got response from server for announcement with error_code : " + ht["error_code"].ToString());
		}
	}
}
