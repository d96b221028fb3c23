// Stands in for TextMeshPro (TMPro): text components that keep their text, colour and visible-character
// count, with SetText filling {0}-style number placeholders, and the input field.
using System;
using System.Globalization;
using System.Text;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		public string text = "";
		public int maxVisibleCharacters = 99999;

		public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0);
		public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);

		// {n} writes argument n rounded to a whole number; {n:d} or {n:00.dd} give d or as many decimals.
		static string Format(string source, params float[] args)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < source.Length; i++)
			{
				int close = source[i] == '{' ? source.IndexOf('}', i) : -1;
				if (close > i + 1 && source[i + 1] >= '0' && source[i + 1] <= '9' && source[i + 1] - '0' < args.Length)
				{
					string spec = source.Substring(i + 2, close - i - 2);
					int decimals = 0;
					if (spec.StartsWith(":"))
					{
						spec = spec.Substring(1);
						int dot = spec.IndexOf('.');
						decimals = dot >= 0 ? spec.Length - dot - 1 : spec.Length == 1 && char.IsDigit(spec[0]) ? spec[0] - '0' : 0;
					}
					else if (spec.Length > 0)
					{
						sb.Append(source[i]);
						continue;
					}
					double v = Math.Round((double)args[source[i + 1] - '0'], decimals, MidpointRounding.AwayFromZero);
					sb.Append(v.ToString("F" + decimals, CultureInfo.InvariantCulture));
					i = close;
				}
				else
					sb.Append(source[i]);
			}
			return sb.ToString();
		}
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable
	{
		public string text = "";

		public void ActivateInputField() { }
	}
}
