// Stand-in for Unity IAP's AbstractPurchasingModule: a module registers its store with the configuration builder in Configure.
namespace UnityEngine.Purchasing.Extension
{
    public abstract class AbstractPurchasingModule
    {
        private ConfigurationBuilder _builder;

        internal void Configure(ConfigurationBuilder builder)
        {
            _builder = builder;
            Configure();
        }

        public abstract void Configure();

        protected void RegisterStore(string name, IStore store)
        {
            _builder.RegisterStore(name, store);
        }
    }
}
