// The game's JSON helpers: a null-safe string field and a slice of an array.
using System;
using VelteVia;

public static class ChessJSONObject
{
	public static string GetString(JSONObject json, string key)
	{
		return json != null && json.HasField(key) && json[key].str != null ? json[key].str : string.Empty;
	}

	public static T[] SubArray<T>(T[] data, int index, int length)
	{
		T[] result = new T[length];
		Array.Copy(data, index, result, 0, length);
		return result;
	}
}
