namespace com.FenteRel.KingOfSteering2
{
    // Extra keys and ad-free days granted with one store product.
    public class SecureIAPBonus
    {
        public int bonusKeys;
        public int bonusAdDays;
    }
}
