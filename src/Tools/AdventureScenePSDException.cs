/*
 * Exception carrying only a message, for errors about adventure scene PSD files.
 */
using System;

namespace Alsanor.Adv5.Tools
{

    public class AdventureScenePSDException : Exception
    {
        public AdventureScenePSDException(string message) : base(message) { }
    }
}
