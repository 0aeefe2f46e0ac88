/*
 * Serializable pairing of an event ID with its commentary message lines.
 */
using System;

[Serializable]
public class LiveMatchCommentary
{
	public string EventID;
	public string[] Messages;
}
