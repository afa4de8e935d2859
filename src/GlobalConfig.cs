public static class GlobalConfig {

	// The game server; this machine's by default.
	public static string SERVER_URL = "http://localhost:8080/";

	public static int PlatformID = 1;

	public static string GetVersion()
	{
		return "1.0.0";
	}
}
