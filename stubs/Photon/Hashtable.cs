// Stand-in for ExitGames.Client.Photon (Photon client library, not rebuilt): the property table, operation response and gizmo kind types.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: a missing key reads as null.</summary>
    public class Hashtable : System.Collections.Hashtable
    {
    }

    public class OperationResponse
    {
    }
}

namespace ExitGames.Client.GUI
{
    /// <summary>How a Photon inspector helper draws a point.</summary>
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}
