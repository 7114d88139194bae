// Stand-in for UniRx.Unit (UniRx library): the single-valued type of "something happened" streams.
namespace UniRx
{
    [System.Serializable]
    public struct Unit : System.IEquatable<Unit>
    {
        public static Unit Default { get { return default(Unit); } }

        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }
    }
}
