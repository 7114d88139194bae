/*
 * Writes the full log object as one line of JSON to LogData.json, one directory above the
 * process's working directory, replacing the file's contents on each call.
 */
using UnityEngine;
using Mana.GameComponent.Battle.Record;
using System.IO;
using System.Collections.Generic;

namespace Mana.GameComponent.Battle.Record.Writer
{
	public class LocalFileWriter : IWriter
	{
		private const string GAMERECORD_PATH = "../LogData.json";

		public void Write(Dictionary<string, object> logObject)
		{
			StreamWriter sw = new StreamWriter(GAMERECORD_PATH, false);
			sw.WriteLine(MiniJSON.Json.Serialize(logObject));
			sw.Flush();
			sw.Close();
		}
	}
}
