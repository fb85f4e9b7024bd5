using System;
using NLog;

namespace Talrotro.FunctionBuilder.Common.Logging
{
    /// <summary>
    /// Gives NLog loggers named after the Type asked for, or after the object's type.
    /// </summary>
    public class FbLogger : IFbLogger
    {
        public Logger GetLogger(object source)
        {
            var type = source as Type ?? source.GetType();
            return LogManager.GetLogger(type.FullName);
        }
    }
}
