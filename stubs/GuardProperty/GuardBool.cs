// Stands in for GuardProperty.GuardBool of the anti-cheat memory-guard library (not rebuilt): it simply holds the bool value.
namespace GuardProperty
{
    /// <summary>
    /// A guarded bool: converts to and from bool both ways, compares by value, prints as its value.
    /// </summary>
    public sealed class GuardBool : System.IEquatable<GuardBool>, System.IComparable<GuardBool>, System.IComparable
    {
        public GuardBool()
        {
        }

        public GuardBool(bool value)
        {
            Value = value;
        }

        public bool Value { get; set; }

        /// <summary>Reads "True"/"False" in any case (bool.Parse rules: throws on other text).</summary>
        public static GuardBool Parse(string text)
        {
            return new GuardBool(bool.Parse(text));
        }

        public static implicit operator bool(GuardBool guard)
        {
            return guard.Value;
        }

        public static implicit operator GuardBool(bool value)
        {
            return new GuardBool(value);
        }

        public static bool operator ==(GuardBool a, GuardBool b)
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

        public static bool operator !=(GuardBool a, GuardBool b)
        {
            return !(a == b);
        }

        public bool Equals(GuardBool other)
        {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuardBool);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public int CompareTo(GuardBool other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            return Value.CompareTo(other.Value);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as GuardBool);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
