/*
 * From the context menu, reads the first axle's left wheel radius and derives a peak RPM from
 * requiredSpeed. It then finds the torque giving requiredHorsePower at that RPM and writes both
 * values to the engine.
 */
using Classic;
using UnityEngine;
using Sirenix.OdinInspector;
using VehiclePhysics;
public class SetEngineSpecs : MonoBehaviour
{
    public float requiredSpeed; //mph
    public float requiredHorsePower; //hp
    public float torqueinNm; //n.M
    public float tireRadiusInMeter;
    public float maxRPM; //RPM
    public float torqueinLbIn; //lb.in

    [ContextMenu("SetEngineValues")]
    public void SetEngineValues()
    {
        tireRadiusInMeter = GetComponent<VPVehicleController>().axles[0].leftWheel.radius;
        maxRPM = (requiredSpeed*0.6213712f*0.7991159f*3.7f)/(tireRadiusInMeter * 39.37008f*0.00595f);
        // This uses hp = torque(lb·in) × rpm / 63025. Example: 300 hp at 6000 rpm gives 3151.25
        // lb·in, which becomes about 356 N·m below.
        torqueinLbIn = (requiredHorsePower * 63025f) / maxRPM;
        torqueinNm = 0.11298483f * torqueinLbIn;
        GetComponent<VPVehicleController>().engine.peakRpm = maxRPM;
        GetComponent<VPVehicleController>().engine.peakRpmTorque = torqueinNm;
    }
}
