/*
 * Drift controller contract: initialized with a vehicle controller and config, plus optional
 * customizations, then run each update and fixed update.
 */
using VehiclePhysics;

namespace VPP.Extension
{
    public interface IDriftController
    {
        void Initialize(VPVehicleController vehicleBehavior, DriftConfig config);
        void Initialize(VPVehicleController vehicleBehavior, DriftConfig config, DriftCustomizationsContainer customize);
        void UpdateVehicle();
        void FixedUpdateVehicle();
        void RefreshSettings();
    }
}
