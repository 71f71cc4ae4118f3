using System;

namespace GALNOREL.Exceptions
{
    /// <summary>
    /// The device has no usable internet connection.
    /// </summary>
    public class InternetConnectionException : Exception
    {
    }
}
