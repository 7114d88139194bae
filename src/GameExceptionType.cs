namespace Mana
{
    /// <summary>
    /// The game's own error kinds; a dialog shows one as "U" and its number, distinct from U999 for
    /// an unexpected exception.
    /// </summary>
    public enum GameExceptionType
    {
        GachaPurchase = 101,
        ArenaPurchase = 102,
        DeALInitialize = 201
    }
}
