using NLog;

namespace Talrotro.FunctionBuilder.Common.Logging
{
    /// <summary>
    /// Hands out loggers; the host registers an implementation in its container.
    /// </summary>
    public interface IFbLogger
    {
        /// <summary>
        /// The logger for a Type, or for the type of any other object.
        /// </summary>
        Logger GetLogger(object source);
    }
}
