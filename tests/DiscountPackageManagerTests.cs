/*
 * Each test writes the server's answer for activity/dis_turn_gift and makes a fresh manager with
 * New, whose Awake runs at once. It then downloads and runs frames until the post has finished.
 * Requests reads the server's log to count the posts and check their form fields. Every test
 * starts with an empty persistent folder, so no save carries over from another test.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DiscountPackageManagerTests : GameTest
{
	private const string Url = "activity/dis_turn_gift";

	// 6003: wheel and discount on; 6004: wheel off, discount on; 6005: discount off. Windows hold ServerNow.
	private static string Config(uint serverTime, int errorCode = 0, int turnTime = 8)
	{
		// The window from 1690000000 to 1710000000 holds ServerNow. The server_time of each answer
		// is synced into ServerTime, so Downloaded(1720000000) moves the clock past both ends.
		string window = ",\"turn_start_time\":1690000000,\"turn_end_time\":1710000000,\"discount_start_time\":1690000000,\"discount_end_time\":1710000000}";
		return "{\"error_code\":" + errorCode + ",\"server_time\":" + serverTime + ",\"data\":["
			+ "{\"id\":1,\"prize_id\":6003,\"turn_time\":" + turnTime + ",\"texiao_show\":1,\"turn_switch\":1,\"discount_switch\":1" + window
			+ ",{\"id\":2,\"prize_id\":6004,\"turn_time\":6,\"texiao_show\":0,\"turn_switch\":0,\"discount_switch\":1" + window
			+ ",{\"id\":3,\"prize_id\":6005,\"turn_time\":6,\"texiao_show\":0,\"turn_switch\":1,\"discount_switch\":0" + window + "]}";
	}

	private static DiscountPackageManager Downloaded(uint serverTime)
	{
		Answer(Url, Config(serverTime));
		DiscountPackageManager manager = New<DiscountPackageManager>();
		manager.DownloadNow();
		EngineLoop.RunUntilIdle();
		return manager;
	}

	[Fact]
	public void AwakeTakesTheDefaultWhenNoSaveIsAcceptedAndSavesIt()
	{
		// With no save in the new folder, the first manager takes the default config and writes it
		// out, wrapped under "data". A file without that wrapper fails SaveLoad.Load, so the next
		// manager keeps the default effect for 6013 rather than the file's 0.
		string save = Path.Combine(Application.persistentDataPath, "DiscountPackage.txt");
		Assert.True(New<DiscountPackageManager>().isShowTurnEffect(6013));
		Assert.True(SaveLoad.Load(MiniJSON.Json.Deserialize(File.ReadAllText(save)) as System.Collections.Generic.Dictionary<string, object>));

		File.WriteAllText(save, "{\"DiscountPackageData\":[{\"prize_id\":6013,\"texiao_show\":0}]}");
		Assert.True(New<DiscountPackageManager>().isShowTurnEffect(6013));
	}

	[Fact]
	public void DownloadReplacesTheConfigAndANewManagerReadsTheSave()
	{
		DiscountPackageManager manager = Downloaded(ServerNow);

		// The fields come from SkyNet.getChannelId, GlobalConfig.PlatformID, the unset
		// PlayerInfoDataMgr.g_Udid and GlobalConfig.GetVersion.
		string request = Requests(Url)[Requests(Url).Length - 1];
		foreach (string field in new[] { "channel_id=local", "plat_id=1", "uid=0", "version=1.0.0" })
		{
			Assert.Contains(field, request);
		}
		Assert.Equal(8, manager.getTurnTimeByAwardId(6003));
		// The downloaded rows have no 6013, so once they replace the default config, its effect is
		// false.
		Assert.False(manager.isShowTurnEffect(6013));
		// A new manager reads the save left by the download and shows turn time 8 before any
		// request.
		Assert.Equal(8, New<DiscountPackageManager>().getTurnTimeByAwardId(6003));
	}

	[Fact]
	public void ErrorOrMissingAnswerKeepsTheConfigAndOnlyOneRequestIsOpen()
	{
		DiscountPackageManager manager = Downloaded(ServerNow);
		int before = Requests(Url).Length;

		Answer(Url, Config(ServerNow, 1, 3));
		// Two calls before any frame run make one request, because only one can be open at a time.
		// The answer with error_code 1 and turn time 3 is then ignored.
		manager.DownloadNow();
		manager.DownloadNow();
		EngineLoop.RunUntilIdle();
		// With the file gone, the server answers 404. This is the second request counted, and it
		// too leaves turn time 8.
		File.Delete(Path.Combine(Data, Url + ".json"));
		manager.DownloadNow();
		EngineLoop.RunUntilIdle();

		Assert.Equal(before + 2, Requests(Url).Length);
		Assert.Equal(8, manager.getTurnTimeByAwardId(6003));
	}

	[Fact]
	public void WheelFollowsItsSwitchAndTheServerTime()
	{
		DiscountPackageManager manager = Downloaded(ServerNow);
		Assert.True(manager.isAwardTurn(6003));
		Assert.False(manager.isAwardTurn(6004));
		// An award with no row gives a turn time of 5.
		Assert.Equal(5, manager.getTurnTimeByAwardId(9999));
		Assert.True(manager.isShowTurnEffect(6003));
		Assert.False(manager.isShowTurnEffect(6004));

		Assert.False(Downloaded(1720000000).isAwardTurn(6003));
	}

	[Fact]
	public void GiftDiscountNeedsSwitchWindowAndADiscountValueUnderTen()
	{
		DiscountPackageManager manager = Downloaded(ServerNow);
		Assert.True(manager.IsAwardDiscount(6003));
		// 6004 has its discount switch on and its window holds, so this false rests on the gift's
		// discount value, the third condition named in the test.
		Assert.False(manager.IsAwardDiscount(6004));
		Assert.False(manager.IsAwardDiscount(6005));

		Assert.False(Downloaded(1720000000).IsAwardDiscount(6003));
	}

	[Fact]
	public void CharacterUnlockPriceIsTheDiscountedOneOnlyWhileItsAwardIsDiscounted()
	{
		DiscountPackageManager manager = Downloaded(ServerNow);
		Assert.True(manager.IsCharacterDiscount(1));
		Assert.Equal(60f, manager.GetOriginalCharacterUnlockPrice(1));
		Assert.Equal(48f, manager.GetCharacterOffUnLockPrice(1));
		Assert.Equal(48f, manager.GetCharacterUnlockPrice(1));

		// Character 2 is not discounted, so its unlock price is its original 90. Character 9 has
		// no price at all and gives 0.
		Assert.False(manager.IsCharacterDiscount(2));
		Assert.Equal(90f, manager.GetCharacterUnlockPrice(2));
		Assert.Equal(0f, manager.GetCharacterUnlockPrice(9));
	}
}
