/*
 * Player actions and states: moving, driving, getting in and out of a car by side, hangout spots,
 * chairs, shop pickups, jumps and falls.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum PlayerAbilityTypes
    {
        FreeRoam, Driving, Die, GetInCarDriverSide, GetInCarRightSide, GetOutCarDriverSide, GetOutCarRightSide, DriveImmidiate, HangoutSeat, HangoutWindow, HangoutBonnet, HangoutRooftop, HangoutBootspace, SitOnChair, StandUpFromChair, PickupShopItem, ImmediateOutOfCar, Jump, Fall
    }
}
