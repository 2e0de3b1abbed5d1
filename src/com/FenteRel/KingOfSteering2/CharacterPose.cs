/*
 * An empty serializable class; it holds no fields.
 */
namespace com.FenteRel.KingOfSteering2
{
    [System.Serializable]
    public class CharacterPose
    {
    }
}
