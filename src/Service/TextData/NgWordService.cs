using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Service.TextData
{
	/// <summary>
	/// NGワードチェック: a player name is refused when it contains a word of the NG word list (the text asset
	/// TextData/NgWord, one word a line), whatever its case and with the spaces taken out.
	/// </summary>
	public class NgWordService
	{
		public const string NG_WORD_ASSET_PATH = "TextData/NgWord";

		private List<string> _ngWordList;

		/// <summary>
		/// Reads the list (once) and then calls onLoaded.
		/// </summary>
		public void LoadNgWord(Action onLoaded)
		{
			if (_ngWordList == null)
			{
				var asset = Resources.Load<TextAsset>(NG_WORD_ASSET_PATH);
				var text = asset != null ? asset.text : string.Empty;
				_ngWordList = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(word => _Normalize(word))
					.Where(word => word.Length > 0)
					.ToList();
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		/// <summary>
		/// Whether the text holds no NG word; the list must be loaded.
		/// </summary>
		public bool Validate(string text)
		{
			if (_ngWordList == null)
			{
				throw new InvalidOperationException("NG word list is not loaded");
			}
			var normalized = _Normalize(text ?? string.Empty);
			return !_ngWordList.Any(word => normalized.Contains(word));
		}

		private static string _Normalize(string text)
		{
			return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToLowerInvariant();
		}
	}
}
