namespace Alsanor.Coroutines
{
    public interface ICancellationToken
    {
        bool IsCanceled { get; }
    }

    /// <summary>
    /// Once cancelled, a token stays cancelled; a new token is made for a new run.
    /// </summary>
    public class CancellationToken : ICancellationToken
    {
        public bool IsCanceled { get; private set; }

        public void Cancel()
        {
            IsCanceled = true;
        }
    }
}
