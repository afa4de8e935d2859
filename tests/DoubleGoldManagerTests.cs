/*
 * Each download answers with two gold_double items, server time ServerNow. The first item has the
 * slots under test and rate 2.5, and the second covers 00:00-23:59 at rate 3. These tests expect
 * only the first item to count; if the second counted, the state would always be on.
 */
using UnityEngine;
using Xunit;

public class DoubleGoldManagerTests : GameTest
{
	private const string Url = "activity/getGoldDoubleInfo";

	private static DoubleGoldManager Download(DoubleGoldManager manager, string slots)
	{
		Answer(Url, "{\"error_code\":0,\"server_time\":" + ServerNow + ",\"data\":{\"gold_double\":[{\"open_time_slot\":\"" + slots + "\",\"open_rate\":2.5},{\"open_time_slot\":\"00:00-23:59\",\"open_rate\":3}]}}");
		manager.DownloadNow();
		EngineLoop.RunUntilIdle();
		return manager;
	}

	[Fact]
	public void DownloadTakesRateAndWindowsFromTheFirstItem()
	{
		int before = Requests(Url).Length;
		DoubleGoldManager manager = Download(New<DoubleGoldManager>(), "08:00-09:00");
		Assert.Equal(before + 1, Requests(Url).Length);
		Assert.Equal(2.5f, manager.openRate);
		// ServerNow is 06:13 at UTC+8, outside 08:00-09:00, and the all-day second item is
		// ignored.
		Assert.False(manager.IsDoubleGoldState());
	}

	[Fact]
	public void StateIsOnOnlyInsideAWindowOfTheServersUtc8Time()
	{
		DoubleGoldManager manager = New<DoubleGoldManager>();
		Assert.False(manager.IsDoubleGoldState());
		// 06:13 falls in 06:00-07:00, so the state is on. The next download on the same manager
		// replaces those windows with two that miss 06:13.
		Assert.True(Download(manager, "20:00-21:00;06:00-07:00").IsDoubleGoldState());
		Assert.False(Download(manager, "05:00-06:00;22:00-23:00").IsDoubleGoldState());
	}
}
