/*
 * Sets up a car GameObject by its CarType when it is created. Awake adds a drift controller to
 * Local and Network cars. Start adds fuel and speed-camera scripts to non-network cars in the City
 * level. For Network cars it paints the ones whose PhotonView is owned here and disables the
 * vehicle helper and light controller on all of them.
 */
using UnityEngine;
using FenteRel.Extentions.EVP5;
using Sirenix.OdinInspector;
using com.FenteRel.VehicleInput;
using FenteRel.PaintSystem;
using TorveVel.Templates.CarConfigurations;

namespace com.FenteRel.KingOfSteering2
{
    public class CarConfigController : SerializedMonoBehaviour
    {
        public CarType carType;
        public CarPainter carPainter;

        private void Awake()
        {
            if(carType == CarType.Local || carType == CarType.Network)
            {
                gameObject.AddComponent<VPDriftController>();
            }
        }

        void Start()
        {
            InitilizeCarData();
        }

        public void SetNetworkCarData()
        {
        }

        void InitilizeCarData()
        {
            // SceneController.Instance must already exist by this Start whenever the car is not a
            // Network car.
            if (carType != CarType.Network)
            {
                if (SceneController.Instance.selectedSceneLevel == (GameLevelScene.City))
                {
                    AddFuelSystemScripts();                   
                }
            }

            if (carType == CarType.Network)
            {
                // Another player's car is painted from its config RPC and texture link.
                if (GetComponent<CarPropertyAssigner>().GetPhotonView().IsMine)
                {
                    SetPaintData();
                }
                GetComponent<VehicleControllerHelper>().enabled = false;
                GetComponent<EVPVehicleLightController>().enabled = false;
            }
        }

        private void SetPaintData()
        {
            carPainter.UpdateDecalData();        
        }

        private void AddFuelSystemScripts()
        {
            // The GetComponent checks keep a car from getting a second FuelController or
            // SpeedCamera; an existing FuelController keeps its own settings, because only a newly
            // added one goes through SetupFuelController.
            if (!GetComponent<FuelController>())
            {
                SetupFuelController(gameObject.AddComponent<FuelController>());
            }

            if (!GetComponent<SpeedCamera>())
            {
                gameObject.AddComponent<SpeedCamera>();
            }
        }

        void SetupFuelController(FuelController component)
        {
            FuelConfig tempFuelConfig = new FuelConfig();
            // With idle 1000 and max 8000 RPM, FuelController burns 0.025 units per second at idle
            // and 0.2 at 8000 RPM.
            tempFuelConfig.idelRpm = 1000;
            tempFuelConfig.maxRpm = 8000;
            tempFuelConfig.fuelUsage = 0.025f;
            component.fuelConfig = tempFuelConfig;

            component.fuelCapacity = 35;
            // FuelController.Start later replaces this 25 with fuelCapacity, 35, before its first
            // Update.
            component.currentFuel = 25;
            component.currentRPM = 2000;
        }
    }
}
