// Stands in for GuardProperty.GuardString of the anti-cheat memory-guard library (not rebuilt): it simply holds the string value.
namespace GuardProperty
{
    /// <summary>
    /// A guarded string: converts to and from string both ways, compares by value, prints as its value.
    /// </summary>
    public sealed class GuardString : System.IEquatable<GuardString>, System.IComparable<GuardString>, System.IComparable
    {
        public GuardString()
        {
        }

        public GuardString(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        /// <summary>Holds the text as it is, null included.</summary>
        public static GuardString Parse(string text)
        {
            return new GuardString(text);
        }

        public static implicit operator string(GuardString guard)
        {
            return guard.Value;
        }

        public static implicit operator GuardString(string value)
        {
            return new GuardString(value);
        }

        public static bool operator ==(GuardString a, GuardString b)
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

        public static bool operator !=(GuardString a, GuardString b)
        {
            return !(a == b);
        }

        public bool Equals(GuardString other)
        {
            return !ReferenceEquals(other, null) && string.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuardString);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public int CompareTo(GuardString other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            return string.CompareOrdinal(Value, other.Value);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as GuardString);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
