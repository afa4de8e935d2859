using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// Posts forms to the game server and hands the decoded answer to the callback on a later frame,
/// or null when there is no answer, a failed status or an answer that is not a JSON object.
/// </summary>
public class LoadingNetDataMgr : ISingleton<LoadingNetDataMgr> {

	private static HttpClient mClient = new HttpClient();

	public static LoadingNetDataMgr shareInstance()
	{
		return Instance;
	}

	public void PostMessage(string url, Action<Hashtable> callback, Hashtable form)
	{
		StartCoroutine(Post(url, callback, form));
	}

	IEnumerator Post(string url, Action<Hashtable> callback, Hashtable form)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (DictionaryEntry entry in form)
		{
			fields.Add(entry.Key.ToString(), entry.Value.ToString());
		}
		Task<string> task = Send(url, fields);
		do
		{
			yield return null;
		} while (!task.IsCompleted);

		Hashtable ht = null;
		if (task.IsCompletedSuccessfully)
		{
			ht = MiniJSON2.jsonDecode(task.Result) as Hashtable;
		}
		else
		{
			Debug.LogError("post to " + url + " failed.");
		}
		if (ht != null && ht["server_time"] != null)
		{
			ServerTime.Instance.SyncServerTime(JSONTools.ReadUInt(ht["server_time"]));
		}
		callback(ht);
	}

	private static async Task<string> Send(string url, Dictionary<string, string> fields)
	{
		using (HttpResponseMessage response = await mClient.PostAsync(url, new FormUrlEncodedContent(fields)))
		{
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}
	}
}
