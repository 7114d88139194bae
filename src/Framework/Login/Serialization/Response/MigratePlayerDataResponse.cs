using TeldaRel.Transaction;

namespace Mana.Framework.Login.Serialization.Response
{
    /// <summary>
    /// The server's answer to a device migration: the id of the player this device now plays as.
    /// </summary>
    public class MigratePlayerDataResponse : SakashoResponseBase
    {
        public int PlayerId { get; set; }
    }
}
