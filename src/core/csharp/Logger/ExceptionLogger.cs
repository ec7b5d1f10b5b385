/*
 * Writes each message as one line in a single log file, led by the local time as yyyy-MM-dd
 * HH:mm:ss. The three LogError overloads only build a "Class.Method message" text and pass it to
 * LogInformation, which opens, appends to and closes the file on every call.
 */
using System;
using System.IO;

namespace Logger
{
    /// <summary>
    /// Appends a time-stamped line for each error or information to a log file.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly string m_strLogFilePath;

        public ExceptionLogger(string p_strLogFilePath)
        {
            m_strLogFilePath = p_strLogFilePath;
        }

        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            LogInformation(p_strClassName + "." + p_strMethodName + " " + p_objException);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            LogInformation(p_strClassName + "." + p_strMethodName + " " + p_strMessage);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage, Exception p_objException)
        {
            LogInformation(p_strClassName + "." + p_strMethodName + " " + p_strMessage + " " + p_objException);
        }

        public void LogInformation(string p_strMessage)
        {
            // AppendAllText creates a missing file. An exception argument is joined through its
            // ToString, so its stack trace can make one entry span several lines.
            File.AppendAllText(m_strLogFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + p_strMessage + Environment.NewLine);
        }
    }
}
