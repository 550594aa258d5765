/// <summary>
/// Lists token check outcomes: not found, expired, not used, success, internal error.
/// </summary>
public enum TokenResult
{
    TOKEN_NOT_FOUND,
    TOKEN_EXPIRED,
    NOT_USED,
    SUCCESS,
    INTERNAL_ERROR
}
