/*
 * A value-type position in the match (innings, over, ball), equal only when all three fields
 * match. It is ordered by innings, then over, then ball. The relational operators all go through
 * CompareTo, so I1.O19.B5 sorts before I2.O0.B0.
 */
using System;

[Serializable]
public struct MatchTimeLine : IComparable<MatchTimeLine>
{
	public int Inning;
	public int Over;
	public int Ball;

	#region operator overloading for match timeline
	public static bool operator ==(MatchTimeLine a, MatchTimeLine b)
	{
		return a.Inning == b.Inning && a.Over == b.Over && a.Ball == b.Ball;
	}

	public static bool operator !=(MatchTimeLine a, MatchTimeLine b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is MatchTimeLine && this == (MatchTimeLine)obj;
	}

	public override string ToString()
	{
		return string.Format("I{0}.O{1}.B{2}", Inning, Over, Ball);
	}

	public override int GetHashCode()
	{
		// XOR of the three fields: equal timelines always hash equal, but different ones can
		// collide, e.g. I1.O1.B0 and I0.O0.B0 both give 0.
		return Inning.GetHashCode() ^ Over.GetHashCode() ^ Ball.GetHashCode();
	}

	public int CompareTo(MatchTimeLine other)
	{
		if (other.Inning != Inning)
			return Inning.CompareTo(other.Inning);

		if (other.Over != Over)
			return Over.CompareTo(other.Over);

		return Ball.CompareTo(other.Ball);
	}
	

	public static bool operator >(MatchTimeLine a, MatchTimeLine b)
	{
		return a.CompareTo(b) > 0;
	}

	public static bool operator <(MatchTimeLine a, MatchTimeLine b)
	{
		return a.CompareTo(b) < 0;
	}

	public static bool operator >=(MatchTimeLine a, MatchTimeLine b)
	{
		return a.CompareTo(b) >= 0;
	}

	public static bool operator <=(MatchTimeLine a, MatchTimeLine b)
	{
		return a.CompareTo(b) <= 0;
	}
	#endregion

	#region calculated variables
	public float OverAsFloat
	{
		get
		{
			// Over plus balls as sixths: over 4, ball 3 gives 4.5, and ball 6 reaches the next
			// whole over.
			return Over + (Ball / 6f);
		}
	}
	#endregion
}
