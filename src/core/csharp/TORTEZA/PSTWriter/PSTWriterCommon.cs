using System;

namespace TORTEZA.PSTWriter
{
    public static class CommonMessageLiterals
    {
        /// <summary>
        /// Size in GB past which a PST is split
        /// </summary>
        public const long PSTMaxFileSizeLimit = 20;
    }

    public enum PSTErrorCode
    {
        PathNull,
        SessionNull,
        ObjectNull
    }

    public class PSTWriterException : Exception
    {
        public PSTWriterException(PSTErrorCode p_errorCode)
            : base(p_errorCode.ToString())
        {
        }
    }
}
