/*
 * Idle and gesture animations a player can play.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum PlayerAnimationTypes
    {
        Idle, SitOnGround, LieOnGround, Salute, Drink
    }
}
