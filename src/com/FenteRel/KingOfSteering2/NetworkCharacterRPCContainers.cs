/*
 * Plain data holders for values sent with character network calls: a hangout pose index,
 * drive-mode details tied to the car owner's actor number, and free-roam details.
 */
namespace com.FenteRel.KingOfSteering2

{

    #region // --------------- POJO for Serquencing  --------------

    public class ChangeHangOutPoseRPCContainer
    {
        public int posIndex = 0;
    }


    public class SetDriveModeRPCContainer

    {

        public int carOwnerActorId;

        public bool hangOutState;



    }



    public class SetFreeRoamModeRPCContainer

    {

        public bool isRunning;

        public bool hangOutState;



    }






    #endregion

}
