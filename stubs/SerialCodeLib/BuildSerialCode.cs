// Stand-in for SerialCodeLib.BuildSerialCode (the build serial code library, not here): the serial code stamped into a build, read from the text asset "BuildSerialCode" under Resources; a build without one has an empty, invalid code.
using UnityEngine;

namespace SerialCodeLib
{
    public class BuildSerialCode
    {
        private const string AssetPath = "BuildSerialCode";

        private static BuildSerialCode s_cached;

        private BuildSerialCode(string value)
        {
            Value = value ?? string.Empty;
        }

        /// <summary>The serial code text; empty when the build carries none.</summary>
        public string Value { get; private set; }

        /// <summary>True when the build carries a serial code.</summary>
        public bool IsValid
        {
            get { return Value.Length > 0; }
        }

        /// <summary>Reads the build's serial code; with useCache the first read is kept and answered again.</summary>
        public static BuildSerialCode Get(bool useCache)
        {
            if (useCache && s_cached != null)
            {
                return s_cached;
            }
            TextAsset asset = Resources.Load<TextAsset>(AssetPath);
            var code = new BuildSerialCode(asset != null ? asset.text.Trim() : string.Empty);
            if (useCache)
            {
                s_cached = code;
            }
            return code;
        }
    }
}
