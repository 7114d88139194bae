namespace Mana.Model.Mission
{
    /// <summary>
    /// Scopes are GuardianAndUnit 1, Guardian 2, Unit 3; zero names none.
    /// </summary>
    public enum DamageType
    {
        GuardianAndUnit = 1,
        Guardian,
        Unit,
    }
}
