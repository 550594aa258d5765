/// <summary>This class defines the level for Debug Logs that are available in the Photon Libraries.</summary>
/// \ingroup publicApi
public enum PhotonLogLevel
{
    /// <summary>No debug output will be sent or stored (production environment).</summary>
    ErrorsOnly,

    /// <summary>For basic connection and operations infos. Logs server and client state changes and errors.</summary>
    Informational,

    /// <remarks>The actual meaning of each log level depends on each platform, but generally this one logs raw data packages sent in- and out.</remarks>
    Full
}
