/*
 * Vehicle control modes: buttons, a steering wheel, or the accelerometer.
 */
namespace com.FenteRel.VehicleInput
{
    public enum ControlType
    {
        ButtonInput, SteeringInput, AccelerometerInput
    }
}
