using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game server's stand-in on a free localhost port, answering files that the tests write,
/// and a new persistent folder for each test.
/// </summary>
public class GameTest
{
	// 2023-11-15 06:13:20 at UTC+8.
	protected const uint ServerNow = 1700000000;
	protected static readonly string Data = Directory.CreateTempSubdirectory().FullName;
	protected static readonly StringWriter Log = new StringWriter();

	static GameTest()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		GlobalConfig.SERVER_URL = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		GameServer.Start(Data, GlobalConfig.SERVER_URL, Log);
	}

	public GameTest()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		GameProfile.SharedInstance.Deserialize();
	}

	protected static void Answer(string path, string json)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Data, path)));
		File.WriteAllText(Path.Combine(Data, path + ".json"), json);
	}

	protected static string[] Requests(string path)
	{
		return System.Array.FindAll(Log.ToString().Split('\n'), line => line.StartsWith(path + " "));
	}

	protected static T New<T>() where T : Component, new()
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}
}
