/// <summary>
/// Options for authentication modes: Either just via Photon Cloud application settings or with a custom service.
/// </summary>
public enum AuthModeOption
{
    /// <summary>
    /// Values are explicit, so reordering members keeps each number.
    /// </summary>
    Auth = 0,
    AuthOnce = 1,
    AuthOnceWss = 2
}
