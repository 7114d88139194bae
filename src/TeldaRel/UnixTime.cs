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
			Seconds = seconds;
		}

		public long Seconds { get; private set; }

		public System.DateTime ToDateTime()
		{
			return epoch.AddSeconds(Seconds);
		}

		public bool Equals(UnixTime other)
		{
			return Seconds == other.Seconds;
		}

		public override bool Equals(object obj)
		{
			return obj is UnixTime && Equals((UnixTime)obj);
		}

		public override int GetHashCode()
		{
			return Seconds.GetHashCode();
		}

		public int CompareTo(UnixTime other)
		{
			return Seconds.CompareTo(other.Seconds);
		}

		public override string ToString()
		{
			return Seconds.ToString();
		}

		public static System.TimeSpan operator -(UnixTime a, UnixTime b)
		{
			return System.TimeSpan.FromSeconds(a.Seconds - b.Seconds);
		}

		public static bool operator <(UnixTime a, UnixTime b) { return a.Seconds < b.Seconds; }
		public static bool operator >(UnixTime a, UnixTime b) { return a.Seconds > b.Seconds; }
		public static bool operator <=(UnixTime a, UnixTime b) { return a.Seconds <= b.Seconds; }
		public static bool operator >=(UnixTime a, UnixTime b) { return a.Seconds >= b.Seconds; }
		public static bool operator ==(UnixTime a, UnixTime b) { return a.Seconds == b.Seconds; }
		public static bool operator !=(UnixTime a, UnixTime b) { return a.Seconds != b.Seconds; }
	}
}
