/*
 * Read-only view of a store product: short and full ids, title, description, price text, currency
 * code and decimal price.
 */
namespace TelbeLio
{
    public interface IIAPProduct
    {
        string ShortID { get; }
        string FullID { get; }
        string Title { get; }
        string Description { get; }
        string PriceString { get; }
        string CurrencyCode { get; }
        decimal Price { get; }
    }
}
