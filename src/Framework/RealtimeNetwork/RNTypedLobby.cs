/*
 * Pairs a lobby name with a lobby type; MyPhotonNetwork converts it to Photon's TypedLobby by name
 * and numeric type.
 */
namespace Mana.Framework.RealtimeNetwork
{
	public class RNTypedLobby
	{
		public string Name;
		public RNLobbyType Type;
		public static readonly RNTypedLobby Default = new RNTypedLobby();
		/// <summary>
		/// True only for type Default together with a null or empty name, so a Default-typed lobby
		/// named "x" is not the default lobby.
		/// </summary>
		public bool IsDefault { get { return this.Type == RNLobbyType.Default && string.IsNullOrEmpty(this.Name); } }
		
		public RNTypedLobby()
		{
			this.Name = string.Empty;
			this.Type = RNLobbyType.Default;
		}

		public RNTypedLobby(string name, RNLobbyType type)
		{
			this.Name = name;
			this.Type = type;
		}

		public override string ToString()
		{
			return string.Format("lobby '{0}'[{1}]", this.Name, this.Type);
		}
	}
}
