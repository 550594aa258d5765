// Stand-in for the PersianRenderer plug-in's System.Collections.Fa (the plug-in is not available here):
// faConvert gives Persian text in display order (see PersianRenderer.PersianText).
namespace System.Collections
{
    public static class Fa
    {
        public static string faConvert(string text) { return PersianRenderer.PersianText.Shape(text); }
    }
}
