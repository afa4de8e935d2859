using UnityEngine;

/// <summary>
/// The character-select window; shows the player's coins on its money label.
/// </summary>
public class WndCharacterSelectUIMgr : MonoBehaviour {

	public static WndCharacterSelectUIMgr Instance;

	public UILabel MoneyLabel;

	void Awake()
	{
		Instance = this;
	}

	public void UpdataCharMoney()
	{
		MoneyLabel.text = GameProfile.SharedInstance.Player.coins.ToString();
	}
}
