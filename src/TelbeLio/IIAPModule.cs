/*
 * In-app purchase contract: initialize it and check IsInitialized, look up products and their
 * store text and prices by id, start purchases, and restore or clear transactions.
 */
namespace TelbeLio
{
    public interface IIAPModule
    {
        void Initialize();
        bool IsInitialized();
        void InitiatePurchase(string id);
        void RestoreTransactions();
        void ClearTransactions();
        IIAPProduct GetProduct( string id );
        string GetLocalizedTitle( string id );
        string GetLocalizedDescription( string id );
        string GetLocalizedPriceString( string id );
        decimal GetLocalizedPrice( string id );
    }
}
