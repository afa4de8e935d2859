// Stand-in for the channel SDK: gives the channel this build is published on.
public static class SkyNet
{
	public static string getChannelId()
	{
		return "local";
	}
}
