// Stand-in for I2 Localization's Localize component (namespace I2.Loc; the plug-in is not available here).
// When it starts (and on OnLocalize) it translates Term into MainTranslation (the term itself when it has no
// translation), sends OnModifyLocalization to its GameObject so callbacks such as CallbackNotification can
// change MainTranslation, then shows the result in the GameObject's UI Text, if it has one.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        /// <summary>The text being localized, while the callbacks run.</summary>
        public static string MainTranslation;

        public string Term;

        void Start() { OnLocalize(); }

        public void OnLocalize()
        {
            MainTranslation = LocalizationManager.GetTranslation(Term) ?? Term;
            SendMessage("OnModifyLocalization", SendMessageOptions.DontRequireReceiver);
            var label = GetComponent<Text>();
            if (label != null) label.text = MainTranslation;
        }
    }
}
