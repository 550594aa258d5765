/*
 * Replaces {PLAYER_COLOR} in Localize.MainTranslation with the "Color/Red" translation, and skips
 * the step when that text is empty.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour 
	{

		public void OnModifyLocalization()
		{
			if (string.IsNullOrEmpty(Localize.MainTranslation))
				return;

			string red = LocalizationManager.GetTranslation ("Color/Red");
			Localize.MainTranslation = Localize.MainTranslation.Replace ("{PLAYER_COLOR}", red);
		}
	}
}
