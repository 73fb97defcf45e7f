namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Marks a view that a scroll list can clone into its cells.
    /// </summary>
    public interface ICellView
    {
    }
}
