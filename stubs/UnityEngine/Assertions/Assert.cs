// Stand-in for UnityEngine.Assertions: Assert's checks throw an AssertionException when they fail.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : userMessage + "\n" + message)
        {
        }
    }
}
