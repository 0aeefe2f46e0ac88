/*
 * A serializable data holder for one TV-rights record with no behaviour of its own.
 */
using System;

[Serializable]
public class TVRightModel
{
    public DateTime StartDate;
    public DateTime LastClaimedDate;
    public int ActivePeriod;
    public TVRightOption Option;
}
