using System;

namespace TeltaVel.Classes
{
    /// <summary>
    /// The licence server refused the serial.
    /// </summary>
    public class LicenceErrorException : Exception
    {
        public LicenceErrorException(string message) : base(message)
        {
        }
    }
}
