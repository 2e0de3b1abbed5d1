/*
 * Runs a paid refuel at a pump zone marked by a box trigger. When a Player-tagged collider with a
 * FuelController in its parents enters while no police chase is on, the car is held still and a
 * yes/no popup appears after 1.5 seconds. Yes starts a one-second wait in Update, after which the
 * FuelController begins refilling. No, or leaving the zone, cancels fueling and returns control.
 * The flags isInTrigger and isRefuelStart steer Update, the popup callbacks and the exit handler.
 */
using UnityEngine;
using I2.Loc;
using com.FenteRel.KingOfSteering2;
using UnityEngine.SceneManagement;

namespace com.FenteRel.KingOfSteering2
{
    [RequireComponent(typeof(BoxCollider))]
    public class FuelTrigger : MonoBehaviour
    {
        BoxCollider boxCollider;
        FuelController fuelController;
        bool isInTrigger = false;
        float triggerTime;
        bool isRefuelStart = false;
        public int pumpFuelingSpeed = 10;

        private void Update()
        {
            if (isInTrigger)
            {
                // Until one second has passed after Yes, each frame keeps the car without control,
                // so it stays at the pump while the popup is open; clearing both flags after the
                // hand-off stops Update from touching the car again.
                if (isRefuelStart && Time.time - triggerTime > 1f)
                {
                    isRefuelStart = false;
                    isInTrigger = false;
                    fuelController.RefuelFuelTank(pumpFuelingSpeed);
                }
                else
                {
                    fuelController.DisableDynamicTorqueControl();
                    if (fuelController.carController)
                    {
                        fuelController.carController.CanControll = false;
                    }
                }
            }
        }


        private void OnTriggerEnter(Collider collider)
        {

            // A chased car is not served. The tag is read from the collider itself, while the
            // FuelController may sit on a parent.
            if (collider.tag == "Player" && !GameManager.Instance.isPoliceChasing)
            {
                if (collider.GetComponentInParent<FuelController>() != null)
                {
                    isInTrigger = true;
                    isRefuelStart = false;
                    fuelController = collider.GetComponentInParent<FuelController>();
                    // The popup waits 1.5 seconds; leaving before then cancels it through
                    // CancelInvoke in OnTriggerExit.
                    Invoke("AskForPayMoney", 1.5f);
                }
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (collider.tag == "Player")
            {
                isInTrigger = false;
                isRefuelStart = false;
                FuelController fuelController = collider.GetComponentInParent<FuelController>();
                // A car that drives past the pump is let go and not asked to pay.
                if (fuelController != null)
                {
                    CancelInvoke("AskForPayMoney");
                    fuelController.CancelFueling();
                }
            }
        }

        /// <summary>
        /// Draws the zone in the editor as a wire box plus a translucent fill at the position plus
        /// the collider center, green normally and yellow when selected.
        /// </summary>
        void OnDrawGizmos()
        {
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider>();
            }

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(transform.position + boxCollider.center, boxCollider.size);
            Gizmos.color = new Color(0, 1, 0, 0.3f);
            Gizmos.DrawCube(transform.position + boxCollider.center, boxCollider.size);
        }

        void OnDrawGizmosSelected()
        {
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider>();
            }
            Gizmos.color = Color.yellow;

            Gizmos.DrawWireCube(transform.position + boxCollider.center, boxCollider.size);
            Gizmos.color = new Color(1, 1, 0, 0.3f);
            Gizmos.DrawCube(transform.position + boxCollider.center, boxCollider.size);
        }
        private void AskForPayMoney()
        {
            // Yes leads to StartRefillingFuel and No to CancelRefueling; both run later from the
            // popup, so fuelController must still hold the car set on enter.
            InGameUIManager.Instance.popUpView.ShowView(ConfirmationDialogType.YesNo, LocalizationManager.GetTermTranslation("PAY_FOR_REFUEL"), LocalizationManager.GetTermTranslation("PAY_FOR_REFUEL_DESC"), () =>
            {
                StartRefillingFuel();
            }, () =>
            {
                CancelRefueling();
            });

            // The callback argument runs NoMoneyActionCallBack, which shows a localized message
            // for 1.5 seconds.
            InGameUIManager.Instance.popUpView.SetViewPurposeInfo(VideoAdPurpose.FUEL_REFILL, 100, () => { NoMoneyActionCallBack(); }, null);
        }

        private void NoMoneyActionCallBack()
        {
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NO_ENOUGH_GOLD_REFUEL_WATCH_AD"), false, 1.5f, null);
        }
       

        private void StartRefillingFuel()
        {
           
                // Stamps the start of the one-second wait that Update checks before calling
                // RefuelFuelTank.
                triggerTime = Time.time;
                isRefuelStart = true;            
        }

        private void CancelRefueling()
        {
            isInTrigger = false;
            isRefuelStart = false;
            fuelController.CancelFueling();
        }
    }
}
