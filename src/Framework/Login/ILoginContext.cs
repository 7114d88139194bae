namespace Mana.Framework.Login
{
    /// <summary>
    /// What a login flow shares between its steps; each finished step is logged to it.
    /// </summary>
    public interface ILoginContext
    {
        void LogDone(ILoginProcess process);
    }
}
