using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.AnalysisLog
{
	/// <summary>
	/// An analysis log record with a fixed set of fields; it is valid once every field is set, and is written as
	/// LTSV (label:value pairs separated by tabs) in the order the fields are listed.
	/// </summary>
	public abstract class AnalysisLogBase : IAnalysisLog
	{
		private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

		public abstract string LogId { get; }

		public abstract string SakashoLogLabel { get; }

		protected abstract HashSet<string> LogFields { get; }

		/// <summary>
		/// Sets a listed field; a field the log does not list is refused.
		/// </summary>
		protected void SetField(string key, object value)
		{
			if (!LogFields.Contains(key))
			{
				throw new System.ArgumentException(LogId + " has no field " + key, "key");
			}
			_fields[key] = value;
		}

		public object this[string key]
		{
			set { SetField(key, value); }
		}

		/// <summary>
		/// The fields set so far, by name.
		/// </summary>
		public IDictionary<string, object> LogEntry
		{
			get { return _fields; }
		}

		public bool IsValid()
		{
			return LogFields.All(field => _fields.ContainsKey(field));
		}

		public string ToLtsv()
		{
			return string.Join("\t", LogFields.Select(field =>
			{
				object value;
				_fields.TryGetValue(field, out value);
				var text = value == null ? string.Empty : (value is System.Enum ? System.Convert.ToInt32(value).ToString() : value.ToString());
				return field + ":" + text.Replace("\t", " ").Replace("\n", " ");
			}));
		}
	}
}
