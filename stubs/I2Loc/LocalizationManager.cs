// Stand-in for I2 Localization's LocalizationManager (namespace I2.Loc; the plug-in is not available here):
// one table of terms in the game's language, filled by the host (AddTranslation stands for the plug-in's
// language source asset); GetTranslation looks a term up and gives null when the table has none.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly Dictionary<string, string> terms = new Dictionary<string, string>();

        /// <summary>The host's part: the translated text of a term.</summary>
        public static void AddTranslation(string term, string translation) { terms[term] = translation; }

        public static string GetTranslation(string Term)
        {
            return Term != null && terms.TryGetValue(Term, out var text) ? text : null;
        }
    }
}
