// Stands in for GuardProperty.GuardUint of the anti-cheat memory-guard library (not rebuilt): it simply holds the uint value.
namespace GuardProperty
{
    /// <summary>
    /// A guarded uint: converts to and from uint both ways, compares by value, prints as its value.
    /// </summary>
    public sealed class GuardUint : System.IEquatable<GuardUint>, System.IComparable<GuardUint>, System.IComparable
    {
        public GuardUint()
        {
        }

        public GuardUint(uint value)
        {
            Value = value;
        }

        public uint Value { get; set; }

        /// <summary>Reads the text as a uint (uint.Parse rules: throws on bad text).</summary>
        public static GuardUint Parse(string text)
        {
            return new GuardUint(uint.Parse(text));
        }

        public static implicit operator uint(GuardUint guard)
        {
            return guard.Value;
        }

        public static implicit operator GuardUint(uint value)
        {
            return new GuardUint(value);
        }

        public static bool operator ==(GuardUint a, GuardUint b)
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

        public static bool operator !=(GuardUint a, GuardUint b)
        {
            return !(a == b);
        }

        public bool Equals(GuardUint other)
        {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuardUint);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public int CompareTo(GuardUint other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            return Value.CompareTo(other.Value);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as GuardUint);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
