/// <summary>
/// Requires a settable and readable text value from each implementer.
/// </summary>
internal interface IBoard
{
    void SetText(string str);
    string GetText();
}
