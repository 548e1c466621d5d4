using System;
using System.IO;
using UnityEngine;

public static class App
{
	public static WSClient ws;

	/// <summary>
	/// Makes the client for the server that GAME_SERVER names, unless one is open.
	/// </summary>
	public static void start()
	{
		if (ws == null || !ws.getWS().isConnecting())
		{
			ws = new WSClient(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "ws://127.0.0.1:7070/");
		}
	}

	public static string getBuildTime() => File.GetLastWriteTime(typeof(App).Assembly.Location).ToString("dd/MM/yyyy HH:mm");

	public static string getProvider() => "clubgame";

	public static string getApplicationCode() => "clubgame";

	public static void trace(string s) => Debug.Log(s);

	public static void showErr(string s)
	{
		LoadingControl.instance.errorText.text = s;
		LoadingControl.instance.clientDialog.SetActive(value: true);
		LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
	}

	/// <summary>
	/// The server writes line breaks as \n.
	/// </summary>
	public static string formatToUserContent(string s) => s.Replace("\\n", "\n");
}
