/*
 * The variants of a car prefab; every value except Local names a Resources folder.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum CarType
    {
        Local, Network, Garage, Dummy
    }
}
