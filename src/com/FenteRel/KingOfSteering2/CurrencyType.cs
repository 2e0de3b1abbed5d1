/*
 * The two currencies: coins and keys.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum CurrencyType
    {
        Coin, Key
    }
}
