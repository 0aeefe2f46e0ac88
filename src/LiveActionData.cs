using System;
using System.Collections.Generic;

/// <summary>
/// One server event of a ball as Live reads it: ID is the commentary key ("BatmanDid1Run", ...),
/// EventID the record's event type. The parameters are the keys that commentary text replaces
/// ("{actor}", "{bowler}", "{score}", ...); each key holds one id, number or text.
/// </summary>
[Serializable]
public class LiveActionData
{
	[Serializable]
	public struct Param
	{
		public string Key;
		public Guid ID;
		public string Text;
		public int Number;
	}

	public string ID;
	public MatchRecordEvent.Event EventID;
	public List<Param> Parameters = new List<Param>();

	public void AddParam(string key, Guid id)
	{
		SetParam(new Param { Key = key, ID = id });
	}

	public void AddParam(string key, int number)
	{
		SetParam(new Param { Key = key, Number = number });
	}

	public void AddParam(string key, string text)
	{
		SetParam(new Param { Key = key, Text = text });
	}

	/// <summary>
	/// Guid.Empty when the key is missing.
	/// </summary>
	public Guid GetIDParam(string key)
	{
		return GetParam(key).ID;
	}

	/// <summary>
	/// 0 when the key is missing.
	/// </summary>
	public int GetNumberParam(string key)
	{
		return GetParam(key).Number;
	}

	/// <summary>
	/// null when the key is missing.
	/// </summary>
	public string GetTextParam(string key)
	{
		return GetParam(key).Text;
	}

	public IEnumerable<Param> Params()
	{
		return Parameters;
	}

	// A key added twice keeps the last value.
	private void SetParam(Param param)
	{
		int index = Parameters.FindIndex(p => p.Key == param.Key);
		if (index < 0)
			Parameters.Add(param);
		else
			Parameters[index] = param;
	}

	private Param GetParam(string key)
	{
		return Parameters.Find(p => p.Key == key);
	}
}
