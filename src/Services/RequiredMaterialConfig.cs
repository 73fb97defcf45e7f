/*
 * Pairs a material id with the amount a level needs; RequiredMaterialConfigConverter creates these
 * only for positive amounts.
 */
namespace Alsanor.Adv5.Services
{
    public class RequiredMaterialConfig
    {
        public string Id;
        public int Amount;

        public override string ToString()
        {
            return Id + " - Amount: " + Amount;
        }
    }
}
