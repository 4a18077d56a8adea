namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>
    /// Writes the log lines of one type.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes a debug line.
        /// </summary>
        /// <param name="message">Message to write.</param>
        void Debug(string message);

        /// <summary>
        /// Writes an error line.
        /// </summary>
        /// <param name="message">Message to write.</param>
        void Error(string message);
    }
}
