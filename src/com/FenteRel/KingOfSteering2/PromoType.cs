/*
 * How a promotion is taken: with gold, with real money, or by opening a page.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum PromoType
    {
        ByGold, ByRealMoney, RedirectToPage
    }
}
