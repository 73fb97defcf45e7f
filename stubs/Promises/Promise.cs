// Stand-in for the Promises library's Promise<T>: settles once with a value or an error and calls the handlers registered before or after.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise<T>
    {
        public delegate void Fulfilled(T value);

        public delegate void Failed(Exception error);
    }
}
