using System.Globalization;

namespace Mana.Service.TextData
{
	/// <summary>
	/// Whether typed text uses only characters that the game's font can draw: letters, marks, digits,
	/// punctuation, symbols and the plain space. Control characters, line breaks, surrogate halves (emoji
	/// and the other characters outside the basic plane), private-use and unassigned code points are refused.
	/// </summary>
	public class SupportedUnicodeService
	{
		public bool Validate(string text)
		{
			if (text == null)
			{
				return false;
			}
			foreach (char c in text)
			{
				if (!_IsSupported(c))
				{
					return false;
				}
			}
			return true;
		}

		private static bool _IsSupported(char c)
		{
			switch (char.GetUnicodeCategory(c))
			{
			case UnicodeCategory.Control:
			case UnicodeCategory.Format:
			case UnicodeCategory.Surrogate:
			case UnicodeCategory.PrivateUse:
			case UnicodeCategory.OtherNotAssigned:
			case UnicodeCategory.LineSeparator:
			case UnicodeCategory.ParagraphSeparator:
				return false;
			case UnicodeCategory.SpaceSeparator:
				return c == ' ' || c == '\u3000';
			default:
				return true;
			}
		}
	}
}
