namespace ChartboostSDK
{
    /// <summary>
    /// CBPIDataUseConsent represents the consent from the user to use their personal data in personalization of the ads.
    /// Unknown represents Consent not known.
    /// YesBehavioral represents Consent given, allow serving of interest-based ads.
    /// NoBehavioral represents Consent denied, do not serve ads with a behavioral component.
    /// </summary>
    public enum CBPIDataUseConsent
    {
        /// <summary>
        /// Unknown is -1, so a default-initialised field reads as NoBehavioral, not Unknown.
        /// </summary>
        Unknown = -1,
        NoBehavioral = 0,
        YesBehavioral = 1
    }
}
