/*
 * Minimal player summary: an ID, first and last name, and a CA value.
 */
using System;

public struct PlayerBriefInfo
{
    public Guid ID;
    public string FirstName;
    public string LastName;
    public float CA;
}
