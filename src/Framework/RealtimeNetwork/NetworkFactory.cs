using Mana.Framework.RealtimeNetwork.Network;

namespace Mana.Framework.RealtimeNetwork
{
    /// <summary>
    /// Builds the realtime network that the matching and the VS battle talk through (the Photon
    /// one), set up for the multiplay server application the config names.
    /// </summary>
    public static class NetworkFactory
    {
        public class Config
        {
            /// <summary>
            /// The multiplay server's application id (MultiplayServerService gives it).
            /// </summary>
            public string ApplicationId { get; set; }
        }

        public static INetwork Create(Config config)
        {
            return new MyPhotonNetwork(config.ApplicationId);
        }
    }
}
