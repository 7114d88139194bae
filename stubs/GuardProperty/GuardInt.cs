// Stands in for GuardProperty.GuardInt of the anti-cheat memory-guard library (not rebuilt): it simply holds the int value.
namespace GuardProperty
{
    /// <summary>
    /// A guarded int: converts to and from int both ways, compares by value, prints as its value.
    /// </summary>
    public sealed class GuardInt : System.IEquatable<GuardInt>, System.IComparable<GuardInt>, System.IComparable
    {
        public GuardInt()
        {
        }

        public GuardInt(int value)
        {
            Value = value;
        }

        public int Value { get; set; }

        /// <summary>Reads the text as an int (int.Parse rules: throws on bad text).</summary>
        public static GuardInt Parse(string text)
        {
            return new GuardInt(int.Parse(text));
        }

        public static implicit operator int(GuardInt guard)
        {
            return guard.Value;
        }

        public static implicit operator GuardInt(int value)
        {
            return new GuardInt(value);
        }

        public static bool operator ==(GuardInt a, GuardInt b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(GuardInt a, GuardInt b)
        {
            return !(a == b);
        }

        public bool Equals(GuardInt other)
        {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuardInt);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public int CompareTo(GuardInt other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            return Value.CompareTo(other.Value);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as GuardInt);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
