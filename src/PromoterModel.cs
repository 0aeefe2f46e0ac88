/*
 * Serializable promotion state: an active flag, start and end times, and the players being
 * promoted, each stored with a fame amount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PromoterModel
{
    public bool Working;
    public DateTime PromoterStartDate;
    public DateTime PromoterEndDate;
    public List<PromoterPlayer> Players;

    public PromoterModel()
    {
        Working = false;
        // A new DateTime() is DateTime.MinValue, so an unused model carries the earliest possible
        // dates.
        PromoterStartDate = new DateTime();
        PromoterEndDate = new DateTime();
        Players = new List<PromoterPlayer>();
    }

    public int GetFameDiff(Guid playerID)
    {
        // Returns the OriginalFame of the first entry whose id matches.
        return Players.Find(p => p.PlayerID == playerID).OriginalFame;
    }

    public bool ContainPlayer(Guid playerID)
    {
        // A null list is treated as empty; otherwise the list is scanned in order until a matching
        // id is found.
        if (Players == null)
            return false;
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].PlayerID == playerID)
                return true;
        }
        return false;
    }

   
}

[Serializable]
public class PromoterPlayer
{
    public Guid PlayerID;
    public int OriginalFame;
}
