namespace DataLayer.Portable.Preferences
{
    /// <summary>
    /// Represents the static repository of parameters.
    /// </summary>
    public interface IParameterRepository
    {
        /// <summary>
        /// Gets the client DataStructureVersion.
        /// </summary>
        string DataStructureVersion { get; }

        /// <summary>
        /// Gets the client TwoLetterISOLanguageName.
        /// </summary>
        string TwoLetterISOLanguageName { get; }

        /// <summary>
        /// Gets the client TwoLetterISOCountryCode.
        /// </summary>
        string TwoLetterISOCountryCode { get; }

        /// <summary>
        /// Gets the client DataCultureInfo.
        /// </summary>
        ApplicationCultureInfo DataCultureInfo { get; }

        /// <summary>
        /// Gets the client DataTimestamp.
        /// </summary>
        string DataTimestamp { get; }

        /// <summary>
        /// Gets the Create account link.
        /// </summary>
        string CreateAccountLink { get; }

        /// <summary>
        /// Gets the forgot password link.
        /// </summary>
        string ForgotPasswordLink { get; }

        /// <summary>
        /// Gets the legal mentions link.
        /// </summary>
        string LegalMentionsLink { get; }

        /// <summary>
        /// Gets the data privacy link.
        /// </summary>
        string DataPrivacyLink { get; }
    }
}
