// Stand-in for Unity IAP's ProductDescription: a product as a store describes it.
namespace UnityEngine.Purchasing.Extension
{
    public class ProductDescription
    {
        public ProductType type;

        public ProductDescription(string id, ProductMetadata metadata)
        {
            storeSpecificId = id;
            this.metadata = metadata;
        }

        public string storeSpecificId { get; private set; }

        public ProductMetadata metadata { get; private set; }
    }
}
