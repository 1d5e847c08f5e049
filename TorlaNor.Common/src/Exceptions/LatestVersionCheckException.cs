/*
 * Signals a failed latest-version check. The constructor that takes only an inner exception sets
 * an empty message, so the cause carries the detail.
 */
using System;

namespace TorlaNor.Common.Exceptions
{
    public class LatestVersionCheckException : Exception
    {
        public LatestVersionCheckException(string message) : base(message)
        {
        }

        public LatestVersionCheckException(Exception innerException) : base("", innerException)
        {
        }

        public LatestVersionCheckException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
