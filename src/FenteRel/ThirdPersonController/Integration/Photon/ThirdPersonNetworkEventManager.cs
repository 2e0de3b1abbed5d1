/*
 * Holds static events that announce the start and stop of item use, with the stop event carrying a
 * remaining-item count; the raise methods check for subscribers before invoking.
 */
namespace FenteRel.ThirdPersonController.Integration.Photon
{

    public  class ThirdPersonNetworkEventManager
    {
        public delegate void OnStatUseItem();

        public delegate void OnStopUseItem(int remainingItem);

        public static event OnStatUseItem onStartUseItem;

        public static event OnStopUseItem onStopUseItem;


        public static void RaiseOnStatUseItem()
        {
            // Invoking an event that has no subscribers would throw a NullReferenceException,
            // hence the null check.
            if (onStartUseItem != null)
            {
                onStartUseItem();
            }
        }


        public static void RaiseOnStopUseItem(int remainingItem)
        {
            if (onStopUseItem != null)
            {
                onStopUseItem(remainingItem);
            }
        }


    }

}
