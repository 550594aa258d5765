namespace ChartboostSDK
{
    /// <summary>
    /// An enumeration of the possible click errors that may
    /// be reported by Chartboost.
    /// </summary>
    public enum CBClickError
    {
        //
        // Summary:
        //     The click URI is invalid. The SDK was unable to open the provided URI.
        UriInvalid,
        //
        // Summary:
        //     The click URI is of an unrecognized type. The SDK was unable to determine how
        //     it should open the provided URI. This may occur if the app is not running on an
        //     approved iOS/Android device.
        UriUnrecognized,
        //
        // Summary:
        //     The click URI represents links that contains age-gated content. The SDK will
        //     not try to open it.
        AgeGateFailure,
        //
        // Summary:
        //     An unknown error occured when opening the bundled URI.
        Internal
    }
}
