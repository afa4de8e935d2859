public static class ShopConfig {

	// A character's unlock product, as its SDK key stands in the item table.
	public static string GetProductIdByCharacterId(int characterId)
	{
		return "unlock_character_" + characterId;
	}

	// The same product at its discounted price.
	public static string GetProductIdByCharacterIdOff(int characterId)
	{
		return GetProductIdByCharacterId(characterId) + "_off";
	}
}
