// Stand-in for the PersianRenderer plug-in (the plug-in is not available here): display order for Persian and
// Arabic text on a left-to-right renderer. A line holding right-to-left letters is laid out as a right-to-left
// paragraph: its runs come in reverse order, the characters of right-to-left runs are reversed (brackets
// mirrored), and runs of digits and Latin text keep their own left-to-right order. Spaces and punctuation
// between two left-to-right characters belong to that run, elsewhere to the right-to-left text. Letters are not
// swapped for their joined (presentation) forms. A line without right-to-left letters is left as it is.
using System.Collections.Generic;
using System.Text;

namespace PersianRenderer
{
    public static class PersianText
    {
        public static string Shape(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++) lines[i] = ShapeLine(lines[i]);
            return string.Join("\n", lines);
        }

        static bool IsRtl(char c)
        {
            if (char.IsDigit(c)) return false;
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        static bool IsLtr(char c) { return !IsRtl(c) && char.IsLetterOrDigit(c); }

        static string ShapeLine(string line)
        {
            int n = line.Length;
            bool any = false;
            foreach (char c in line) if (IsRtl(c)) { any = true; break; }
            if (!any) return line;

            // Direction of each character: letters and digits by their own, neutrals by their neighbours.
            var ltr = new bool[n];
            for (int i = 0; i < n; i++) ltr[i] = IsLtr(line[i]);
            for (int i = 0; i < n; i++)
            {
                if (ltr[i] || IsRtl(line[i])) continue;
                int end = i;
                while (end < n && !IsLtr(line[end]) && !IsRtl(line[end])) end++;
                bool between = i > 0 && ltr[i - 1] && end < n && ltr[end];
                for (int k = i; k < end; k++) ltr[k] = between;
                i = end - 1;
            }

            // Runs in reverse order; right-to-left runs reversed character by character.
            var runs = new List<string>();
            for (int start = 0; start < n;)
            {
                int end = start;
                while (end < n && ltr[end] == ltr[start]) end++;
                string run = line.Substring(start, end - start);
                if (!ltr[start])
                {
                    var sb = new StringBuilder(run.Length);
                    for (int k = run.Length - 1; k >= 0; k--) sb.Append(Mirror(run[k]));
                    run = sb.ToString();
                }
                runs.Add(run);
                start = end;
            }
            runs.Reverse();
            return string.Concat(runs);
        }

        static char Mirror(char c)
        {
            switch (c)
            {
                case '(': return ')';
                case ')': return '(';
                case '[': return ']';
                case ']': return '[';
                case '{': return '}';
                case '}': return '{';
                case '<': return '>';
                case '>': return '<';
                case '«': return '»';
                case '»': return '«';
                default: return c;
            }
        }
    }
}
