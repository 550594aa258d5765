/// <summary>
/// Lists how a parameter changes: replaced, increased or decreased.
/// </summary>
public enum ParameterOperationEnum
{
    Replace,

    Increase,

    Decrease
}
