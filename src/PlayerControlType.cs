/// <summary>
/// Player control states: none, free roam, driving, stop, car.
/// </summary>
public enum PlayerControlType
{
    None, FreeRoam, Driving, Stop, Car
}
