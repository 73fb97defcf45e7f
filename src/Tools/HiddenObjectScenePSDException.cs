/*
 * An Exception subclass built from a message alone, with no inner exception.
 */
using System;

namespace Alsanor.Adv5.Tools
{

    public class HiddenObjectScenePSDException : Exception
    {
        public HiddenObjectScenePSDException(string message) : base(message) { }
    }
}
