/*
 * Lists three ways to treat the status bar: ignore, respect buttons, respect.
 */
namespace ChartboostSDK
{
    public enum CBStatusBarBehavior
    {
        Ignore,
        RespectButtons,
        Respect
    }
}
