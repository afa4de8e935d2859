/*
 * Builds the name-tag lottery screen and the character-select window that shows the player's
 * money, ready for Program to open and close. The window's money label is kept as Money, so the
 * coins the window writes can be read back from the scene. NamebrandPrintUI gets one slot per
 * entry of the name-tag config table, plus a selector, a timing curve, a close button and reward
 * widgets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects that the scene holds for the name-tag lottery, wired as the scene wires them.
/// </summary>
public class LotteryScene
{
	public NamebrandPrintUI Screen;
	public UILabel Money;

	public static LotteryScene Build()
	{
		LotteryScene scene = new LotteryScene();
		// Adding the component runs its Awake, which makes this window
		// WndCharacterSelectUIMgr.Instance, and UpdataCharMoney writes the profile's coins to this
		// same label.
		WndCharacterSelectUIMgr window = new GameObject("WndCharacterSelect").AddComponent<WndCharacterSelectUIMgr>();
		window.MoneyLabel = scene.Money = new GameObject("Money").AddComponent<UILabel>();

		NamebrandPrintUI ui = scene.Screen = new GameObject("NamebrandPrint").AddComponent<NamebrandPrintUI>();
		// The first use of LoadConfigMgr.Instance creates it, and its Awake reads
		// CharacterNameTag.json. NameBrandIDList[i] and NameBrandList[i] stay paired by index, in
		// the order the dictionary enumerates its keys.
		List<int> tags = new List<int>(LoadConfigMgr.Instance.mCharacterNameTagConfigData.Keys);
		ui.NameBrandIDList = tags.ToArray();
		ui.NameBrandList = new Transform[tags.Count];
		for (int i = 0; i < tags.Count; i++)
		{
			ui.NameBrandList[i] = new GameObject("Slot" + tags[i]).transform;
			// Slot i sits at x = 100·i, so the third tag's slot is at (200, 0, 0).
			ui.NameBrandList[i].localPosition = new Vector3(100 * i, 0, 0);
		}
		ui.SelectTag = new GameObject("SelectTag").transform;
		ui.mSleepTime = 0.3f;
		ui.mSleepTimeCuve = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 1));
		ui.mCloseBtn = new GameObject("CloseBtn");
		ui.mRewardTip = new GameObject("RewardTip");
		ui.RewardNameTag = new GameObject("RewardNameTag").AddComponent<UISprite>();
		ui.RewardNameTagCount = new GameObject("RewardNameTagCount").AddComponent<UILabel>();
		ui.RewardNameInfo = new GameObject("RewardNameInfo").AddComponent<UILabel>();
		return scene;
	}
}
