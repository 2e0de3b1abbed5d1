/*
 * Identifies a scene: Main and four others by name.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum GameLevelScene
    {
        Main, City, Highway, Tafger, Cannel
    }
}
