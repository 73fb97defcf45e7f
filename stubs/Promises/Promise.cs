// Stand-in for the Promises library's Promise<T>: the game uses only its two handler delegate types.
using System;

namespace Promises
{
    public class Promise<T>
    {
        public delegate void Fulfilled(T value);

        public delegate void Failed(Exception error);
    }
}
