using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team Tactic Main Data
/// 1. TacticNodeData: Small tactic for pitch condition, wicket style, ...
/// 2. TacticSelectionData: Small tactic selection item
/// 3. TacticGroupData: Group of tactic nodes (can have many in one tactic tab)
/// 4. TacticData: Include mainly Tactic Groups
/// 
/// TacticData(Tactic tab) > TacticGroupData(Group of tactic items in a tactic tab) > TacticNodeData(Tactic item) > TacticSelectionData (Tactic Option)
/// </summary>
[Serializable]
public struct TacticSelectionData
{
    /// <summary>
    /// Guid fields default to Guid.Empty, and lists stay null until assigned.
    /// </summary>
    public Guid ID;
    public string Name;
}

[Serializable]
public struct TacticNodeData
{
    public Guid ID;
    public string Name;
    /// <summary>
    /// Default is a Guid, not a list index, so it is compared with an option's ID.
    /// </summary>
    public Guid Default;
    public List<TacticSelectionData> Options;
}

[Serializable]
public struct TacticGroupData
{
    public Guid ID;
    public List<TacticNodeData> Tactics;
}

[Serializable]
public struct TacticData
{
    /// <summary>
    /// Groups is null in a default TacticData, until it is assigned.
    /// </summary>
    public List<TacticGroupData> Groups;
}
