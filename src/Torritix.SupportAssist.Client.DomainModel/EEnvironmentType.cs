namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// The Torritix server environments.
    /// </summary>
    public enum EEnvironmentType
    {
        /// <summary>
        /// System integration test environment.
        /// </summary>
        SIT,

        /// <summary>
        /// User acceptance test environment.
        /// </summary>
        UAT,

        /// <summary>
        /// Production environment.
        /// </summary>
        PROD
    }
}
