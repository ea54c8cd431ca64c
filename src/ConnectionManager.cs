/*
 * Scene singleton that picks an Auth flow by Mode, starts it from Connect and pumps its queued
 * work each frame in Update. The commit methods forward to the active Auth, so Connect must run
 * before them. CheckInternetConnection is a separate blocking check against a web page.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

/// <summary> Manages communication with Parse </summary>
public class ConnectionManager : MonoBehaviour {
	public enum Modes { Guest, Facebook };

	static private ConnectionManager instance = null;

	private Auth auth;

	public Modes Mode;

	static private Action connectedCallback;
	static private Action fourCallback;
	static private Action twelveCallback;
	static private Action twentyFourCallback;

	static private int finished;

	static public ConnectionManager Instance
	{
		get {
			if(instance == null)
			{
				instance = GameObject.Find("ConnectionManager").GetComponent<ConnectionManager>();
			}

			return instance;
		}
	}

	/// <summary>
	/// Returns true only when the first 80 characters fetched contain the marker text; any failure
	/// yields an empty string and therefore false.
	/// </summary>
	static public bool CheckInternetConnection()
	{
		string html = getHtmlFromUri("http://google.com");
		if (html == string.Empty || !html.Contains("schema.org/WebPage"))
		{
			return false;
		}
		return true;
	}

	private static string getHtmlFromUri(string resource)
	{
		string html = string.Empty;

		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		try
		{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				// Only status codes 200 to 298 are read; any other code leaves html empty.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess)
				{
					using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
					{
						char[] cs = new char[80];
						// Read may fill fewer than 80 slots, but the loop still appends all 80,
						// with the unfilled ones as null characters.
						sr.Read(cs, 0, cs.Length);
						foreach (char ch in cs)
						{
							html += ch;
						}
					}
				}
			}
		}
		catch
		{
			return string.Empty;
		}
		return html;
	}

	public void CommitBonus1()
	{
		auth.CommitBonus1();
	}

	public void CommitPlayer()
	{
		auth.CommitPlayer();
	}

	public void CommitBonus2()
	{
		auth.CommitBonus2();
	}

	public void CommitBonus3()
	{
		auth.CommitBonus3();
	}

	public void Connect(Action conClb, Action fourClb, Action twelveClb, Action twentyFourClb)
	{
		Toast.Instance.Show(Toast.Type.LOADING);

		if(Mode == Modes.Guest)
		{
			auth = new GuestAuth(conClb, fourClb, twelveClb, twentyFourClb);
		}
		else if(Mode == Modes.Facebook)
		{
			auth = new FBAuth(conClb, fourClb, twelveClb, twentyFourClb);
		}
		else
		{
			// Any other Mode value shows NO_CONNECTION and returns before authenticating, leaving
			// auth unchanged.
			Toast.Instance.Show(Toast.Type.NO_CONNECTION);

			return;
		}

		auth.Authenticate();

		// The push subscription starts without waiting for authentication and logs even if it
		// fails.
		ParsePush.SubscribeAsync("").ContinueWith(delegate(System.Threading.Tasks.Task t) {
			UnityEngine.Debug.Log("Subscribed to global");
		});
	}

	private void Update()
	{
		if(auth != null) auth.Process();
	}
}
