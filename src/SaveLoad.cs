using System.Collections.Generic;

/// <summary>
/// The save files' wrapper: the payload is kept under "data".
/// </summary>
public static class SaveLoad {

	public static Dictionary<string, object> Save(Dictionary<string, object> payload)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("data", payload);
		return dict;
	}

	public static bool Load(Dictionary<string, object> dict)
	{
		object data;
		return dict != null && dict.TryGetValue("data", out data) && data is Dictionary<string, object>;
	}
}
