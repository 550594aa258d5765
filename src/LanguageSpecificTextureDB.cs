/*
 * Holds Persian and English fonts behind a lazy singleton that finds the first scene instance on
 * first access and caches it.
 */
using UnityEngine;
public class LanguageSpecificTextureDB : MonoBehaviour 
{
    public static LanguageSpecificTextureDB mInstance;
    public static LanguageSpecificTextureDB Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<LanguageSpecificTextureDB>();
            }
            return mInstance;
        }
    }
	
    public Font PersianFont;
    public Font EnglishFont;
}
