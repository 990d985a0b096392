/*
 * Exception that RegistryReader throws when a registry key or value cannot be read.
 */
using System;

namespace App.AccessControl
{
    internal class RegistryException : Exception
    {
        public RegistryException(string message)
            : base(message)
        {
        }
    }
}
