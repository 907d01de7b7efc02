/*
 * Declares an internal exception for invalid points that passes its message to the base Exception.
 */
using Welretix.ElementData.Attributes;
using System;
using System.Xml.Serialization;

namespace Welretix.ElementData
{
    internal class InvalidPointException : Exception
    {
        public InvalidPointException(string message)
            : base(message)
        {
        }
    }

}
