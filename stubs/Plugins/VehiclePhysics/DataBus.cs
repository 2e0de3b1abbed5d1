// Stand-in for Vehicle Physics Pro's data bus: integer channels of values (inputs x10000, speed in m/s x1000, rpm x1000) that the game and the vehicle read and write.
namespace VehiclePhysics
{
    public class DataBus
    {
        readonly int[][] m_Channels = { new int[10], new int[16], new int[16], new int[16], new int[16] };

        public int[] Get(int channel) => m_Channels[channel];
        public int Get(int channel, int id) => m_Channels[channel][id];
        public void Set(int channel, int id, int value) => m_Channels[channel][id] = value;
    }

    public static class Channel
    {
        public const int Input = 0;
        public const int Vehicle = 1;
        public const int Settings = 2;
        public const int Drivetrain = 3;
        public const int Stabilizer = 4;
    }

    // The game names some inputs in more than one way; the names of one input share its id.
    public static class InputData
    {
        public const int Steer = 0, Steering = 0, steer = 0;
        public const int Throttle = 1, throttle = 1;
        public const int Brake = 2, brakes = 2;
        public const int Handbrake = 3, handbrake = 3;
        public const int Clutch = 4, clutch = 4;
        public const int ManualGear = 5, shiftUp = 5, targetGear = 5;
        public const int AutoGear = 6, shiftDown = 6;
        public const int Key = 9, ignition = 9, ignitionKey = 9;
    }

    public static class VehicleData
    {
        public const int Speed = 0;
        public const int EngineRpm = 1;
        public const int EngineLoad = 5;
        public const int GearboxGear = 11;
    }

    public static class Drivetrain
    {
        public const int gear = 0;
        public const int speed = 1;
        public const int automatic = 3;
    }

    public static class Stabilizer
    {
        public const int S8Mode = 0;
    }
}
