/*
 * Creating the managers through Instance runs their Awake, and one Frame then runs every pending
 * Start before any argument is handled. An argument is "name" or "name:ID". An unknown name is
 * logged and the loop goes on to the next argument.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the Unity host: builds the scene's objects, starts the managers, then carries out the
/// arguments in order (download, award:ID, character:ID, gold, lottery, close).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		LotteryScene scene = LotteryScene.Build();
		DiscountPackageManager discount = DiscountPackageManager.Instance;
		DoubleGoldManager gold = DoubleGoldManager.Instance;
		EngineLoop.Frame();

		foreach (string arg in args)
		{
			string[] parts = arg.Split(':');
			// "award:6003" splits into ["award", "6003"] and gives id 6003, while "gold" gives id
			// 0. "award:x" makes int.Parse throw, which ends the run.
			int id = parts.Length > 1 ? int.Parse(parts[1]) : 0;
			switch (parts[0])
			{
			case "download":
				// Both downloads are started before any frame runs. RunUntilIdle then steps frames
				// until no Start or coroutine is left, so any post running as a coroutine has
				// finished by the print. The time printed is this machine's clock plus the offset
				// of the last server_time received.
				discount.DownloadNow();
				gold.DownloadNow();
				EngineLoop.RunUntilIdle();
				Console.WriteLine("download: server time " + ServerTime.Instance.currentTimeStamp);
				break;
			case "award":
				Console.WriteLine("award " + id + ": turn " + discount.isAwardTurn(id) + ", turn time " + discount.getTurnTimeByAwardId(id)
					+ ", effect " + discount.isShowTurnEffect(id) + ", discount " + discount.IsAwardDiscount(id));
				break;
			case "character":
				Console.WriteLine("character " + id + ": discount " + discount.IsCharacterDiscount(id) + ", original " + discount.GetOriginalCharacterUnlockPrice(id)
					+ ", off " + discount.GetCharacterOffUnLockPrice(id) + ", unlock " + discount.GetCharacterUnlockPrice(id));
				break;
			case "gold":
				Console.WriteLine("gold: double " + gold.IsDoubleGoldState() + ", rate " + gold.openRate);
				break;
			case "lottery":
				// The frames run after Open carry the screen's coroutines to their end. The info
				// label's text is printed only while its GameObject is active.
				scene.Screen.Open();
				EngineLoop.RunUntilIdle();
				UILabel info = scene.Screen.RewardNameInfo;
				Console.WriteLine("lottery: " + scene.Screen.RewardNameTag.spriteName + " " + scene.Screen.RewardNameTagCount.text
					+ (info.gameObject.activeSelf ? " " + info.text : "") + ", money " + scene.Money.text);
				break;
			case "close":
				// Get adds a listener when the button has none. Its onClick is then invoked
				// directly, as a click would be, so it runs the handler the screen registered.
				UIEventListener.Get(scene.Screen.mCloseBtn).onClick(scene.Screen.mCloseBtn);
				Console.WriteLine("close: screen active " + scene.Screen.gameObject.activeSelf);
				break;
			default:
				Debug.LogError("unknown argument " + arg);
				break;
			}
		}
	}
}
