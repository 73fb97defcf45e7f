// Stand-in for UnityEngine.Assertions.AssertionException: what a failed assertion throws.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : userMessage + "\n" + message)
        {
        }
    }
}
