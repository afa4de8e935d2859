public static class PlayerInfoDataMgr {

	// The player's id, set by sign-in.
	public static long g_Udid;
}
