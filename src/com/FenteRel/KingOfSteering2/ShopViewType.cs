/*
 * Shop pages: coins, keys and exclusive items.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum ShopViewType
    {
        Coin, Key, Exclusive
    }
}
