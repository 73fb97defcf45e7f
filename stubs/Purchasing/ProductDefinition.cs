// Stand-in for UnityEngine.Purchasing.ProductDefinition: a product's id, store id and type; equal when the ids are.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is ProductDefinition other && other.id == id;
        }

        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }
}
