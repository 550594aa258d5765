/// <summary>
/// Lists two prompt kinds, status and coach, with status as zero.
/// </summary>
public enum PromptType
{
    status,

    coach
}
