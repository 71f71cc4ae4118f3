using System;

namespace GALNOREL.Exceptions
{
    /// <summary>
    /// The web service did not answer, or answered with an error status.
    /// </summary>
    public class HostNotReachableException : Exception
    {
    }
}
