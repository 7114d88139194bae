/*
 * Collects battle actions into a JSON-ready log object, which holds version, info, seed and the
 * logs list. Each Put appends one array: the action type followed by its arguments, with any
 * BattleTargetInfo replaced by its serialized string. This matches the layout GameRestorer
 * replays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.Record.Writer;
using Mana.Library;

namespace Mana.GameComponent.Battle.Record
{
	public class RecordKeeper
	{
		public const string VERSION = "1.0";
		public const string KEY_VERSION = "ver";
		public const string KEY_INFO = "info";
		public const string KEY_SEED = "seed";
		public const string KEY_LOGLIST = "logs";

		private IWriter _writer;
		private Dictionary<string, object> _logObject = new Dictionary<string, object>();
		private List<object> _logs = new List<object>();

		public RecordKeeper(string seed = "", IWriter writer = null)
		{
			_writer = writer ?? new NullWriter();
			_logObject.Add(KEY_VERSION, VERSION);
			_logObject.Add(KEY_INFO, string.Empty);
			_logObject.Add(KEY_SEED, seed);
			_logObject.Add(KEY_LOGLIST, _logs);
		}

		public enum ActionType
		{
			TurnStart,
			TurnEnd,
			DrawCard,
			UseCard,
			Attack,
			UseGuardianPower,
			DoMulligan,
		}

		public void Put(ActionType actionType, params object[] args)
		{
			var data = new ArrayList();
			data.Add(actionType);
			foreach (var arg in args)
			{
				if (arg is BattleTargetInfo)
				{
					data.Add(Serializer.Serialize((BattleTargetInfo)arg));
				}
				else
				{
					data.Add(arg);
				}
			}
			_logs.Add(data);
			// The writer is handed the whole log object after every entry, not just the new one.
			_writer.Write(_logObject);
		}

		public string ToJSON()
		{
			return MiniJSON.Json.Serialize(_logObject);
		}

		public string ToZippedJSON()
		{
			// The JSON is gzip-compressed and then Base64-encoded, so the result is plain text.
			var gzip = Ionic.Zlib.GZipStream.CompressString(ToJSON());
			return Convert.ToBase64String(gzip);
		}

		public List<uint> GetUseCardList()
		{
			return new List<uint>();
		}
	}
}
