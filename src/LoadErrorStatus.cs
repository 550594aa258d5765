/// <summary>
/// Lists load error codes, from no internet access to an ad unit not ready.
/// </summary>
public enum LoadErrorStatus
{
    NO_INTERNET_ACCSSES,
    BAD_TOKEN_USED,
    AD_UNIT_DISABLED,
    AD_UNIT_NOT_FOUND,
    INTERNAL_ERROR,
    NO_AD_READY,
    AD_UNIT_NOT_READY
}
