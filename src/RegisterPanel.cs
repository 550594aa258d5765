/// <summary>
/// The sign-up page.
/// </summary>
public class RegisterPanel : NGUISimpleMenuPage<RegisterPanel>
{
}
