/*
 * A time in whole seconds since the Unix epoch, as a value type. Equality, ordering and hashing
 * all go by the seconds count alone, and subtracting two gives the gap as a TimeSpan. ToDateTime
 * turns the count back into a UTC DateTime.
 */
namespace TeldaRel
{
	/// <summary>
	/// A point in time as whole seconds since 1970-01-01 UTC. The difference of two is a TimeSpan.
	/// </summary>
	public struct UnixTime : System.IEquatable<UnixTime>, System.IComparable<UnixTime>
	{
		private static readonly System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		public UnixTime(long seconds)
		{
			Value = seconds;
		}

		/// <summary>
		/// A default UnixTime holds 0, which is the epoch itself.
		/// </summary>
		public long Value { get; private set; }

		public System.DateTime ToDateTime()
		{
			// Negative values give times before the epoch; 86400 gives one day after it.
			return epoch.AddSeconds(Value);
		}

		public bool Equals(UnixTime other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			return obj is UnixTime && Equals((UnixTime)obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public int CompareTo(UnixTime other)
		{
			return Value.CompareTo(other.Value);
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public static System.TimeSpan operator -(UnixTime a, UnixTime b)
		{
			// For example, 100 minus 40 is a 60-second span; if b is later than a, the span is
			// negative.
			return System.TimeSpan.FromSeconds(a.Value - b.Value);
		}

		public static bool operator <(UnixTime a, UnixTime b) { return a.Value < b.Value; }
		public static bool operator >(UnixTime a, UnixTime b) { return a.Value > b.Value; }
		public static bool operator <=(UnixTime a, UnixTime b) { return a.Value <= b.Value; }
		public static bool operator >=(UnixTime a, UnixTime b) { return a.Value >= b.Value; }
		/// <summary>
		/// Same test as Equals, so == and the IEquatable comparison always agree.
		/// </summary>
		public static bool operator ==(UnixTime a, UnixTime b) { return a.Value == b.Value; }
		public static bool operator !=(UnixTime a, UnixTime b) { return a.Value != b.Value; }
	}
}
