using System;

public static class CPlayer
{
	public static long id, chipBalance, manBalance;

	public static int unread;

	public static string cdn, currPath, currPass, logType, fbToken, nickName, fullName, avatar, phoneNumber, shouldShowRefine, gameName, preScene;

	/// <summary>
	/// Told of each balance that changes, by its key.
	/// </summary>
	public static event Action<string, long> onChange;

	/// <summary>
	/// Forgets the player; preScene stays, as the scene that opens next reads it.
	/// </summary>
	public static void clear()
	{
		id = chipBalance = manBalance = unread = 0;
		cdn = currPath = currPass = logType = fbToken = nickName = fullName = avatar = phoneNumber = shouldShowRefine = gameName = null;
	}

	public static void change(string key, long value) => onChange?.Invoke(key, value);
}
