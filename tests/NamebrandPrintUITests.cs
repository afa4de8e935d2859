/*
 * Tests a lottery screen's name-tag draw by forcing prize 6014 to hold a single tag item, opening
 * the screen and running the engine loop until idle. They then check the highlighted slot, the
 * reward labels, the coin display and the saved profile file.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class NamebrandPrintUITests : GameTest
{
	private readonly LotteryScene mScene = LotteryScene.Build();

	public NamebrandPrintUITests()
	{
		EngineLoop.Frame();
	}

	private int Draw(int tagId, int count)
	{
		// Replaces prize 6014's items with one entry spanning probabilities 1 to 10000, so the
		// draw has only this tag to pick.
		PrizeDataMgr.Instance.GetPrizeDataById(6014).nPrizeItem = new ArrayList { new PrizeItem { nGoodsID = tagId, nGoodsNum = count, nProbabilityMin = 1, nProbabilityMax = 10000 } };
		mScene.Screen.Open();
		return EngineLoop.RunUntilIdle();
	}

	[Fact]
	public void TagOfAnOwnedCharacterPaysCoinsAndTheWalkEasesToItsSlot()
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameProfile.txt"), "{\"data\":{\"coins\":50,\"characters\":{\"1\":{\"unlocked\":true}}}}");
		GameProfile.SharedInstance.Deserialize();
		mScene.Screen.mSleepTime = 1;
		mScene.Screen.mSleepTimeCuve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		// Starting from 50 coins with character 1 unlocked, the expected payout is 200, giving
		// 250.
		Assert.True(Draw(7002, 2) > 300);

		Assert.Equal(mScene.Screen.NameBrandList[1].localPosition, mScene.Screen.SelectTag.localPosition);
		Assert.Equal("nametag_7002", mScene.Screen.RewardNameTag.spriteName);
		Assert.Equal("X2", mScene.Screen.RewardNameTagCount.text);
		Assert.True(mScene.Screen.RewardNameInfo.gameObject.activeSelf);
		Assert.Contains("200", mScene.Screen.RewardNameInfo.text);
		Assert.Equal("250", mScene.Money.text);
		// Reloading from disk shows the coins were saved, not only displayed.
		GameProfile.SharedInstance.Deserialize();
		Assert.Equal(250, GameProfile.SharedInstance.Player.coins);
	}

	[Fact]
	public void TagOfACharacterNotOwnedIsAddedToTheProfile()
	{
		Draw(7003, 3);
		// Two draws of 3 must accumulate to 6 in the saved profile.
		Draw(7003, 3);

		Assert.Equal(mScene.Screen.NameBrandList[2].localPosition, mScene.Screen.SelectTag.localPosition);
		Assert.False(mScene.Screen.RewardNameInfo.gameObject.activeSelf);
		Assert.Null(mScene.Money.text);
		Assert.Contains("\"7003\":6", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameProfile.txt")));
	}

	[Fact]
	public void CloseIsIgnoredUntilTheRewardShows()
	{
		mScene.Screen.Open();
		EngineLoop.Frame();
		// Clicked one frame after opening, while the draw is still running.
		UIEventListener.Get(mScene.Screen.mCloseBtn).onClick(mScene.Screen.mCloseBtn);
		Assert.True(mScene.Screen.gameObject.activeSelf);

		EngineLoop.RunUntilIdle();
		UIEventListener.Get(mScene.Screen.mCloseBtn).onClick(mScene.Screen.mCloseBtn);
		Assert.False(mScene.Screen.gameObject.activeSelf);
	}
}
