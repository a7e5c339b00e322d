// Stand-in for the ArabicSupport plugin: gives Arabic letters their joined presentation forms and
// reverses the text for a renderer that draws left to right.
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Isolated presentation form of U+0621..U+064A; 'D' joins on both sides, 'R' only to the letter before it.
		const string Forms = "\uFE80\uFE81\uFE83\uFE85\uFE87\uFE89\uFE8D\uFE8F\uFE93\uFE95\uFE99\uFE9D\uFEA1\uFEA5\uFEA9\uFEAB\uFEAD\uFEAF\uFEB1\uFEB5\uFEB9\uFEBD\uFEC1\uFEC5\uFEC9\uFECD\0\0\0\0\0\0\uFED1\uFED5\uFED9\uFEDD\uFEE1\uFEE5\uFEE9\uFEED\uFEEF\uFEF1";
		const string Joins = "NRRRRDRDRDDDDDRRRRDDDDDDDD     TDDDDDDDRRD";

		static char Join(string s, int i)
		{
			if (i < 0 || i >= s.Length || s[i] < '\u0621' || s[i] > '\u064A') return 'N';
			return Joins[s[i] - '\u0621'];
		}

		public static string Fix(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			for (int i = text.Length - 1; i >= 0; i--) {
				char j = Join(text, i);
				if (j != 'D' && j != 'R') { sb.Append(text[i]); continue; }
				char prev = Join(text, i - 1), next = Join(text, i + 1);
				bool before = prev == 'D' || prev == 'T';
				bool after = j == 'D' && (next == 'D' || next == 'R' || next == 'T');
				int form = before && after ? 3 : after ? 2 : before ? 1 : 0;
				sb.Append((char)(Forms[text[i] - '\u0621'] + form));
			}
			return sb.ToString();
		}
	}
}
