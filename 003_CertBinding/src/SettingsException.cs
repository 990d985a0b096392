/*
 * Defines an exception that passes only its message to the base Exception.
 */
using System;

namespace CertBinding
{
    public class SettingsException : Exception
    {
        public SettingsException(string message) : base(message)
        {
        }
    }
}
