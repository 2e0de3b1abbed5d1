/*
 * Chooses and drives a drift controller for the vehicle on the same GameObject. Awake reads the
 * selected mode from a data manager singleton, creates the matching IDriftController and
 * initializes it with that mode's DriftConfig from a container loaded from Resources. The
 * customized mode also receives the player's customization values. Start then calls
 * RefreshSettings, and the two update overrides forward to the controller when one exists.
 */
using UnityEngine;
using VPP.Extension;
using VehiclePhysics;

public class VPDriftController : VehicleBehaviour
{
    public DriftMode driftMode;
    private IDriftController m_DriftController;

    void Awake()
    {
         driftMode = (DriftMode)com.FenteRel.KingOfSteering2.DataManager.Instance.SelectedDriftMode;
        InitializeDriftMode();
    }

    private void Start()
    {
        // Unity runs Awake before Start on this object, so the controller created and initialized
        // there is ready when its settings are refreshed here.
        m_DriftController.RefreshSettings();
    }

    public override void UpdateVehicle()
    {
        if (m_DriftController != null)
        {
            m_DriftController.UpdateVehicle();
        }

    }

    public override void FixedUpdateVehicle()
    {
        if (m_DriftController != null)
        {
            m_DriftController.FixedUpdateVehicle();
        }
    }

    private void InitializeDriftMode()
    {
        DriftModeContainer container = Resources.Load<DriftModeContainer>("DriftModes/DriftModesContainer");

        switch (driftMode)
        {
            case DriftMode.ArabDrift:
                m_DriftController = new ArabianDriftController();
                break;

            case DriftMode.Sports:
                m_DriftController = new SportsDriftController();
                break;
            case DriftMode.Offroad:
                m_DriftController = new OffroadDriftController();
                break;
            case DriftMode.Burnout:
                m_DriftController = new BurnoutDriftController();
                break;
            case DriftMode.Drift:
                m_DriftController = new ClassicDriftController();
                break;
           case DriftMode.Customized:
                 m_DriftController = new CustomizeDriftController();
                   break;
            // An unlisted mode leaves m_DriftController null, which the two update methods check
            // for.
            default:
                break;
        }

        if (driftMode == DriftMode.Customized)
        {
            m_DriftController.Initialize(GetComponent<VPVehicleController>(), container.GetDriftConfigOfType(driftMode), com.FenteRel.KingOfSteering2.PlayerManager.instance.playerData.DriftCustomizationsContainer);
        }
        else
        {
            m_DriftController.Initialize(GetComponent<VPVehicleController>(), container.GetDriftConfigOfType(driftMode));
        }
       
    }
}
