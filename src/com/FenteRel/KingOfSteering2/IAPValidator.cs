/*
 * The contract for a purchase validator that reports init and validation results through its two
 * bool events.
 */
namespace com.FenteRel.KingOfSteering2
{
    public interface IAPValidator
    {
        BoolUnityEvent InitEvent { get; }
        BoolUnityEvent ValidationEvent { get; }
        void Init();
        void ValidatePurchase(object purchase);
    }
}
