/*
 * Read-only record that pairs a row ID with two identifier strings, a game ID and a multiplay
 * server app ID. Both strings are stored in GuardProperty wrappers and read back through their
 * properties.
 */
using Mana.Model;

namespace Mana.Model.MasterData
{
    public class MultiplayServerModel
    {
        /// <summary>
        /// Each property setter writes the wrapper's Value, and each getter returns the wrapper,
        /// which is read back as a string.
        /// </summary>
        GuardProperty.GuardString _SakashoGameId = new GuardProperty.GuardString();
        GuardProperty.GuardString _MultiplayServerAppId = new GuardProperty.GuardString();

        public MultiplayServerModel() { }

        public MultiplayServerModel(uint id, string sakashoGameId, string multiplayServerAppId)
        {
            this.ID = id;
            this.SakashoGameId = sakashoGameId;
            this.MultiplayServerAppId = multiplayServerAppId;
        }

        public uint ID { get; private set; }
        public string SakashoGameId { get { return _SakashoGameId; } private set { _SakashoGameId.Value = value; } }
        public string MultiplayServerAppId { get { return _MultiplayServerAppId; } private set { _MultiplayServerAppId.Value = value; } }
    }
}
