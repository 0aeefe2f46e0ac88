/*
 * Holds a user account record as a serializable class; Json.NET reads and writes its public
 * fields, and two of them take different key names through JsonProperty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class UserData
{
	public Guid ID;
	[Obsolete("This value is always null and does not exist in backend, should remove this soon.")]
	public string Name;
	[JsonProperty("nationality")]
	public string Nationality;
	public int Managerlevel;
	/// <summary>
	/// Json.NET maps this field to the dateCreated key rather than to JoinDate.
	/// </summary>
	[JsonProperty("dateCreated")]
	public DateTime JoinDate;
	[Obsolete("This value is always null and does not exist in backend, should remove this soon.")]
	public string Style;
	public string TutorialCheckPoint;
	public bool BindFBID;
	public bool IsClaimFbLoginReward;
	/// <summary>
	/// money is a decimal, while the other currency and pack counts are 32-bit integers.
	/// </summary>
	public decimal money;
	public Int32 goldCoin;
	public Int32 healthPacks;
	public Int32 moralePacks;
	public Int32 recoveryPacks;
	
	//	Achievement Part
	public	Dictionary<int, AchievementStatus>	Achievements;
	public	Dictionary<int, int>				ActiveAchievementSticker;
	public	Dictionary<int, int>				AchievementProgressData;
}
