using System;
using System.Diagnostics;

namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>
    /// Gives the logger of a type, which writes through <see cref="Trace"/>.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Gets the logger for <paramref name="type"/>.
        /// </summary>
        /// <param name="type">Type that logs.</param>
        /// <returns>ILogger</returns>
        public static ILogger GetLogger(Type type)
        {
            // Name drops the namespace, so WebServiceChannelFactory logs as
            // "WebServiceChannelFactory". A null type throws NullReferenceException.
            return new TraceLogger(type.Name);
        }

        /// <summary>
        /// Logger writing each line, with its level and the type's name, to the trace listeners.
        /// </summary>
        private sealed class TraceLogger : ILogger
        {
            private readonly string _typeName;

            public TraceLogger(string typeName)
            {
                _typeName = typeName;
            }

            /// <inheritdoc/>
            public void Debug(string message)
            {
                // Output reaches only the listeners registered on Trace, so a program must add one
                // to see it.
                Trace.WriteLine($"DEBUG {_typeName}: {message}");
            }

            /// <inheritdoc/>
            public void Error(string message)
            {
                // Tests search for this exact "ERROR Name: message" form.
                Trace.WriteLine($"ERROR {_typeName}: {message}");
            }
        }
    }
}
