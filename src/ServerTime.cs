using System;

/// <summary>
/// The server's clock: this machine's clock plus the offset of the last server_time received.
/// </summary>
public class ServerTime : ISingleton<ServerTime> {

	private long mOffset;

	public uint currentTimeStamp
	{
		get { return (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + mOffset); }
	}

	public void SyncServerTime(uint serverTime)
	{
		mOffset = serverTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
