/*
 * Holds, for one user, the names of claimed compensations and, at the same index in a parallel
 * list, whether each one's popup has been shown; AddClaimedCompensation grows both lists together
 * to keep them aligned.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompensationSaveData
{
    public Guid userID;
    public List<string> claimedCompensations; // claimed compensation name
    public List<bool> haveShownPopupOrNot;

    public CompensationSaveData()
    {
        // The user ID is captured when the object is built, which lets LoadFile discard a save
        // made by another user.
        userID = UserManager.Instance.UserData.ID;
        claimedCompensations = new List<string>();
        haveShownPopupOrNot = new List<bool>();
    }

    public bool IsEmpty
    {
        get {  return claimedCompensations.Count == 0; }
    }

    public bool ContainsCompensation(string compensationName)
    {
        return claimedCompensations.Contains(compensationName);
    }

    public void AddClaimedCompensation(string compensationName, bool hasAlreadyShownPopup = false)
    {
        claimedCompensations.Add(compensationName);
        haveShownPopupOrNot.Add(hasAlreadyShownPopup);
    }

    public void MakeAsAlreadyShownPopup(string compensationName)
    {
        // Uses the first entry with that name; the name must already be claimed.
        int index = claimedCompensations.IndexOf(compensationName);
        haveShownPopupOrNot[index] = true;
    }

    public bool GetHasAlreadyShownPopup(string compensationName)
    {
        int index = claimedCompensations.IndexOf(compensationName);
        return haveShownPopupOrNot[index];
    }
}
