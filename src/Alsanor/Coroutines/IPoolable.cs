namespace Alsanor.Coroutines
{
    public interface IPoolable
    {
        /// <summary>
        /// Resets the object before it goes back to the pool.
        /// </summary>
        void Release();
    }
}
