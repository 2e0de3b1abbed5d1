/*
 * Serializable class with no members of its own.
 */
namespace VPP.Extension
{
    [System.Serializable]
    public class PIDController
    {
    }
}
