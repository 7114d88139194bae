namespace Mana.Model.Mission
{
    /// <summary>
    /// Same codes as DamageType: GuardianAndUnit 1, Guardian 2, Unit 3.
    /// </summary>
    public enum HealType
    {
        GuardianAndUnit = 1,
        Guardian,
        Unit,
    }
}
