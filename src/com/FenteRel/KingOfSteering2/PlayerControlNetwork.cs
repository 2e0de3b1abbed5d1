/*
 * Keeps a player character in step between the client that owns it and the copies on other
 * clients, driving the character controller's abilities for getting in and out of cars, driving,
 * hanging out on a car, sitting on chairs, picking up shop items, jumping and falling. Ability
 * kinds are looked up through a table built in Awake, so that table must exist before any handler
 * runs. On the owner, UI and controller events start or stop abilities, and each ability start is
 * sent to other clients by RPC. On remote copies, OnPhotonSerializeView stores received movement
 * and animator values, and Update blends them into the transform, animator and IK target. The
 * handlers share runningAbility, attachedCar and the enableRpcCalls gate, which decide which
 * transitions are allowed and which incoming RPCs are acted on.
 */
using Eccentric.EVP;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using EventHandler = Opsive.ThirdPersonController.EventHandler;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using FenteRel.CharacterController;
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

using FenteRel.ThirdPersonController.Integration.Photon;
using TorveVel.Templates.CarConfigurations;
using Newtonsoft.Json;
using com.FenteRel.KingOfSteering2.CityBuilder;
using com.FenteRel.KingOfSteering2.Generic;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PlayerControlNetwork : MonoBehaviourPunCallbacks, IPunObservable
    {
        /// <summary>
        /// Marker shown on the minimap; Start destroys it on the owning client, so only copies of
        /// other players keep one.
        /// </summary>
        public bl_MiniMapItem miniMapItem;
        /// <summary>
        /// Backing field for attachedCar; when it is null the getter asks the game manager again,
        /// so a null result is retried on every read.
        /// </summary>
        CarPropertyAssigner _attachedCar;
        int _attachedCarViewID;
        /// <summary>
        /// The state this class tracks for transitions; ToggleDrivingMode and CanInteractWithCar
        /// branch on it, the event handlers below update it as abilities finish, and only FreeRoam
        /// lets transform data be serialized.
        /// </summary>
        public PlayerAbilityTypes runningAbility = PlayerAbilityTypes.FreeRoam;
        RigidbodyCharacterController m_CharacterControl;

        /// <summary>
        /// Maps each ability kind to its index in the controller's Abilities array. A kind whose
        /// ability type is not on the character maps to -1, and indexing Abilities with -1 throws.
        /// </summary>
        private Dictionary<PlayerAbilityTypes, int> playerAbilitiesContainer;
        /// <summary>
        /// Scale used to send floats as ints: a value is multiplied, truncated toward zero by the
        /// cast and divided on receipt, so 0.4567 is sent as 456 and arrives as 0.456, keeping
        /// three decimals.
        /// </summary>
        float floatPrecisionToSend = 1000;

        Rigidbody m_Rigidbody;
        AnimatorMonitor m_animatorMonitor;
        Opsive.ThirdPersonController.Integration.FinalIK.FinalIKControllerBridge ikController;
        NetworkItemHandler itemHandler;
        /// <summary>
        /// Latest rotation, position and velocity received from the owner; Update on remote copies
        /// moves toward these.
        /// </summary>
        Quaternion m_correctPlayerRot;
        Vector3 m_correctPlayerPos, m_Velocity;
        /// <summary>
        /// Look position received from the owner; Update eases the IK target toward it.
        /// </summary>
        Vector3 m_targetLookPosition;
        /// <summary>
        /// While this is null the writer sends three zeros in place of m_targetLookPosition, so the
        /// reader still gets the same number of values.
        /// </summary>
        Transform m_TargetLookPosition;
        /// <summary>
        /// Writer-side values: lastPos holds the position at the previous write, and
        /// currentVelocity the displacement since then.
        /// </summary>
        Vector3 currentVelocity, lastPos;

        /// <summary>
        /// Time.time at the last full serialize, from which Update measures how far to extrapolate.
        /// </summary>
        float m_UpdateTime;
        /// <summary>
        /// Animator inputs received from the owner and reapplied every frame by Update.
        /// </summary>
        float m_HorizontalMovement, m_ForwardMovement, m_YawValue;
        int m_StateValue, m_IntDataValue;
        float m_FloatDataValue;
        /// <summary>
        /// Pack index from the last OnShopItemPurchased RPC, read later when the shop callback
        /// arrives.
        /// </summary>
        private int shopItemIndex;
        Quaternion m_LookRotation;
        /// <summary>
        /// Handles to the delayed calls scheduled in Start; each callback clears its own handle
        /// when it runs, so CancelSchedulerEvents only cancels calls still pending.
        /// </summary>
        private ScheduledEvent disableCharacter, driveImmediate, setDefaultAmmo , setDefaultHitDamage;
        /// <summary>
        /// Gate for the incoming die, ability-change and initial-state RPCs; DriveImmediate opens
        /// it on the owner and GetInitialState on remote copies, and RPCs arriving before then are
        /// ignored.
        /// </summary>
        internal bool enableRpcCalls = false;

        /// <summary>
        /// Last flag received from the owner; false while the owner is out of FreeRoam, which makes
        /// Update leave the transform and animator alone.
        /// </summary>
        bool canSerializeView = false;

        /// <summary>
        /// Chair target set by the NetworkChairPositionAndRotation RPC so a remote copy can use the
        /// same point as the owner.
        /// </summary>
        internal Quaternion networkChairRotation;
        internal Vector3 networkChairPosition;
        /// <summary>
        /// Serialized after the look position in both directions of OnPhotonSerializeView.
        /// </summary>
        internal Vector3 m_TargetLookDirectionLookPoint;

        public delegate void TogglePlayerControl(PlayerControlType control);

        /// <summary>
        /// Static event raised with the control mode the local player should switch to: Driving,
        /// FreeRoam, or None while hanging out.
        /// </summary>
        public static event TogglePlayerControl togglePlayerControl;

        public static void RaiseOnTogglePlayerControl(PlayerControlType control)
        {
            // Skips the call when nothing is subscribed, since invoking a null event would throw.
            if (PlayerControlNetwork.togglePlayerControl != null)
            {
                PlayerControlNetwork.togglePlayerControl(control);
            }
        }

 

        PhotonView m_view { get { return photonView; } }
        public PhotonView PhotonView { get {return m_view; } }

        
        /// <summary>
        /// Car this player is using; when none is cached the getter fetches the car owned by the
        /// same Photon player.
        /// </summary>
        public CarPropertyAssigner attachedCar
        {
            get
            {
                if (_attachedCar == null)
                {                   
                    _attachedCar = MultiplayerGameManager.Instance.GetCar (photonView.Owner);
                   
                }
                return _attachedCar;
            }
            set {
                _attachedCar = value;
            }
        }

        public int attachedCarViewID { get => _attachedCarViewID; set => _attachedCarViewID = value; }

        /// <summary>
        /// True only in FreeRoam; in every other state the owner sends just the flag and remote
        /// transforms stop being synced here.
        /// </summary>
        bool CanUpdateTransform {


            get {
                return runningAbility == PlayerAbilityTypes.FreeRoam ;
            }
        }




        /// <summary>
        /// Caches components and builds the ability table; this runs before Start and before any
        /// event handler, all of which rely on GetAbility.
        /// </summary>
        private void Awake()
        {
            m_CharacterControl = GetComponent<RigidbodyCharacterController>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_animatorMonitor = GetComponent<AnimatorMonitor>();
            itemHandler = GetComponent<NetworkItemHandler>();
            ikController = GetComponent<Opsive.ThirdPersonController.Integration.FinalIK.FinalIKControllerBridge>();

           AssignAbilities();
        }

        // Start is called before the first frame update
        private void Start()
        {
            SharedManager.InitializeSharedFields(Utility.FindCamera(gameObject).gameObject, this);

            // Starts with the car owned by the same Photon player.
            attachedCar = MultiplayerGameManager.Instance.GetCar(m_view.Owner);

            MultiplayerGameManager.Instance.AddPlayerAndCharacter(m_view.Owner, this);


            // On remote copies, after 0.5 s DisableCharacter hands the body over to network data
            // and requests the owner's state. On the owner, after 0.3 s the player is put straight
            // into the car, ammo is set after 1 s, clothes are sent now and the owner's own
            // minimap marker is removed.
            if (!m_view.IsMine) {
                disableCharacter =  Scheduler.Schedule(0.5f, DisableCharacter);
            } else {
                driveImmediate = Scheduler.Schedule(0.3f, DriveImmediate);
                setDefaultAmmo = Scheduler.Schedule(1, SetDefaultAmmo);
                SendCharacterClothesToAll();
                
                Destroy(miniMapItem.gameObject);
            }
            // Scheduled on every copy, but SetDefaultHitDamage only acts when this client owns the
            // view.
            setDefaultHitDamage = Scheduler.Schedule(1, SetDefaultHitDamage);

           RegisterEvents();
            // Body colliders stay triggers while alive; SendDieOnNetwork and OnNetworkDie make
            // them solid for the ragdoll and Revive restores them.
            SetRagdollColliderTrigger(true);
        }

        private void OnDestroy()
        {
            // Handlers and pending delayed calls are removed so none of them runs against a
            // destroyed object.
            UnRegisterEvents();
            CancelSchedulerEvents();
        }

        private void Update()
        {
            // Only remote copies are moved here; the owner's own controller moves its character.
            if (m_view.IsMine)
            {
                return;
            }

            if (!canSerializeView)
            {
                return;
            }
            
            

            // Extrapolates from the last full update: received position plus velocity times
            // seconds since it arrived. For example, position (10,0,0), velocity (0.1,0,0) and 0.5
            // s elapsed give (10.05,0,0).
            Vector3 predictedMovePosition = m_correctPlayerPos + m_Velocity * (Time.time - m_UpdateTime);
            float disTance = Vector3.Distance(transform.position, predictedMovePosition);
            // More than 2 units off snaps straight to the prediction; closer, it moves 4 ×
            // deltaTime of the gap, about 6.7% per frame at 60 fps.
            transform.position = disTance > 2 ? predictedMovePosition : Vector3.Lerp(transform.position, predictedMovePosition, Time.deltaTime * 4f);
            // Received quaternion components are quantized and may not form a unit quaternion;
            // Quaternion.Lerp normalizes its result.
            transform.rotation = Quaternion.Lerp(transform.rotation, m_correctPlayerRot, Time.deltaTime * 4f);

            // Reapplies the last received animator inputs every frame so the remote animation
            // follows the owner's.
            m_animatorMonitor.SetHorizontalInputValue(m_HorizontalMovement);
            m_animatorMonitor.SetForwardInputValue(m_ForwardMovement);
            m_animatorMonitor.SetYawValue(m_YawValue);
            m_animatorMonitor.SetStateValue(m_StateValue);
            m_animatorMonitor.SetIntDataValue(m_IntDataValue);
            m_animatorMonitor.SetFloatDataValue(m_FloatDataValue);

            // Eases the IK look target at the same rate as the rotation instead of jumping with
            // each packet.
            ikController.m_Target.position = Vector3.Lerp(ikController.m_Target.position, m_targetLookPosition, Time.deltaTime * 4f);
            
        }

        /// <summary>
        /// Includes the right-side get-in and get-out transitions as well as the five hangout
        /// spots, so GetHangoutPosIndex returns -1 for those two.
        /// </summary>
        public bool isInHangoutPos { get {
                return runningAbility == PlayerAbilityTypes.GetInCarRightSide ||
                    runningAbility == PlayerAbilityTypes.GetOutCarRightSide ||
                    runningAbility == PlayerAbilityTypes.HangoutSeat ||
                    runningAbility == PlayerAbilityTypes.HangoutWindow ||
                    runningAbility == PlayerAbilityTypes.HangoutBonnet ||
                    runningAbility == PlayerAbilityTypes.HangoutRooftop ||
                    runningAbility == PlayerAbilityTypes.HangoutBootspace;
            } }

        /// <summary>
        /// Maps a hangout spot to the slot index used by the car's SetHangOutState: seat 0, window
        /// 1, bonnet 2, rooftop 3, bootspace 4; -1 otherwise.
        /// </summary>
        public int GetHangoutPosIndex() {
            if (isInHangoutPos)
            {
                switch (runningAbility)
                {
                    case PlayerAbilityTypes.HangoutSeat: return 0;
                    case PlayerAbilityTypes.HangoutWindow: return 1;
                    case PlayerAbilityTypes.HangoutBonnet: return 2;
                    case PlayerAbilityTypes.HangoutRooftop: return 3;
                    case PlayerAbilityTypes.HangoutBootspace: return 4;
                    default: return -1  ;
                }
            }

            return -1;
        }


        /// <summary>
        /// When the player was in a hangout slot, the car's slot is cleared by passing null for it.
        /// </summary>
        public void OnDisconnectedFromNetwork() {
            int hangoutIndex = GetHangoutPosIndex();
            Debug.LogError("OnDisconnectedFromNetwork : " +hangoutIndex);


            if (hangoutIndex != -1)
            {
                attachedCar.SetHangOutState(hangoutIndex, null);

            }
        }

        /// <summary>
        /// Unparents on every copy; on the owner also drops the car and stops the ability recorded
        /// in runningAbility.
        /// </summary>
        public void ImmediateGetOutOfHangoutMode() {
            transform.SetParent(null);

            if (m_view.IsMine)
            {
                attachedCar = null;
                m_CharacterControl.Abilities[GetAbility(runningAbility)].StopAbility();

            }
        }

        public bool CanStartStandAbility() {

            // Reads the sit ability's own flag through a cast, so the ability at that index must
            // be SitOnChair.
            return ((SitOnChair)m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.SitOnChair)]).isPlayerSitOnChair;
        }

        public void StopSitOnChairAbility() {
            Debug.Log("Stoping Ability");
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.SitOnChair)].StopAbility();
        }

        /// <summary>
        /// Unequips, sends the chair's target point to other clients so their copies use the same
        /// spot, then starts standing locally.
        /// </summary>
        public void StartStandUpFromChairAbility(ChairConfig c)
        {

            GetComponent<Inventory>().UnequipCurrentItem();
            photonView.RPC("NetworkChairPositionAndRotation", RpcTarget.Others, c.chairMoveTragetPoint.position, c.chairMoveTragetPoint.rotation);


            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.StandUpFromChair)].StartAbility();
        }

        /// <summary>
        /// Same sequence as standing up: unequip, send the chair target to others, then start
        /// sitting.
        /// </summary>
        public void StartSitAbility(ChairConfig c)
        {
            GetComponent<Inventory>().UnequipCurrentItem();
            photonView.RPC("NetworkChairPositionAndRotation", RpcTarget.Others, c.chairMoveTragetPoint.position, c.chairMoveTragetPoint.rotation);

            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.SitOnChair)].StartAbility();
        }

        public void ResetPlayer()
        {
        }

        public bool CanVictimAbleToStab()
        {
            return false;
        }

        public CarPropertyAssigner GetAttachedCar()
        {
            return attachedCar;
        }

        public void SetAttachedCar(CarPropertyAssigner car)
        {
            attachedCar = car;
        }

        public PlayerControlType GetPlayerControllType()
        {
            return PlayerControlType.Driving;
        }

        public void GetStabbed()
        {
        }

        /// <summary>
        /// Applies the same checks as ToggleDrivingMode without starting anything: from FreeRoam
        /// either entry side, from Driving the driver-side exit, from HangoutSeat the right-side
        /// exit.
        /// </summary>
        public bool CanInteractWithCar()
        {
            if (runningAbility == PlayerAbilityTypes.FreeRoam) {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarDriverSide)].CanStartAbility())
                {
                    return true;
                }

                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarRightSide)].CanStartAbility())
                {
                    return true;
                }
            }
            else if (runningAbility == PlayerAbilityTypes.Driving)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].CanStartAbility())
                {
                    return true;
                }
            }
            else if (runningAbility == PlayerAbilityTypes.HangoutSeat)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].CanStartAbility()) {
                    return true;
                }

            }

            return false;

        }

        /// <summary>
        /// UI and input events are registered only on the owner; ability-completion events are
        /// registered on every copy because remote copies run the same abilities after
        /// OnAbilityChangeRPC starts them.
        /// </summary>
        void RegisterEvents() {
            if (m_view.IsMine)
            {
                PlayerMovementView.onToggleDrivingMode += PlayerMovementView_onToggleDrivingMode;
                GameplayView.onToggleInventory += GameplayView_onToggleInventory;
                GameplayView.onPlayPlayerAnimation += GameplayView_onPlayPlayerAnimation;

                // Every ability start on the owner is forwarded to other clients through
                // OnAbilityChange.
                EventHandler.RegisterEvent<Ability>(gameObject, "OnAbilityStart", OnAbilityChange);
                EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", SetAttachedCarFromAbility);
                EventHandler.RegisterEvent<bool>(gameObject, "AllowInventory", ToggleInventory);
                EventHandler.RegisterEvent<bool>(gameObject, "EnableCarInput", ToggleCarInput);
                

                EventHandler.RegisterEvent<GameObject,Transform>(gameObject, "ShopItemPick", PickupShopItem);
                EventHandler.RegisterEvent(gameObject, "AmmoOver", OnAmmoOver);
                EventHandler.RegisterEvent<bool> (gameObject, "OnControllerGrounded", OnGrounded);
            }

            // These completion events move runningAbility and chain the next ability in the enter,
            // drive, exit and hangout sequences.
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarDrivingSideFinished", OnGetInCarDrivingSideFinished);
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarRightSideFinished", OnGetInCarRightSideFinished);
            
            
            EventHandler.RegisterEvent(gameObject, "OnDrivingStarted", DrivingStarted);
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "OnDrivingImmidiateStarted", DrivingImmidiateStarted);

            EventHandler.RegisterEvent(gameObject, "OnGetOutFromDriverSide", OnGetOutFromDriverSide);
            EventHandler.RegisterEvent(gameObject, "OnGetOutFromRightSide", OnOutFromRightSideFinished);
            EventHandler.RegisterEvent(gameObject, "OnGetOutOfCarImmediate", OnImmidiateGetOutFromCar);
            EventHandler.RegisterEvent(gameObject, "OnDrivingStopped", DrivingStopped);
            EventHandler.RegisterEvent<Vector3,Vector3>(gameObject, "SendDieOnNetwork", SendDieOnNetwork);

            EventHandler.RegisterEvent(gameObject, "OnHangOutOnSeatStarted", OnHangoutSeatStarted);
            EventHandler.RegisterEvent(gameObject, "OnOutOfHangOutMode", OnHangoutSeatFinished);
        }

        /// <summary>
        /// Removing a delegate that was never added to a C# event does nothing, so remote copies
        /// can run the static unsubscriptions too.
        /// </summary>
        void UnRegisterEvents() {
            PlayerMovementView.onToggleDrivingMode -= PlayerMovementView_onToggleDrivingMode;
            GameplayView.onPlayPlayerAnimation -= GameplayView_onPlayPlayerAnimation;
            GameplayView.onToggleInventory -= GameplayView_onToggleInventory;
            EventHandler.UnregisterEvent<Ability>(gameObject, "OnAbilityStart", OnAbilityChange);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", SetAttachedCarFromAbility);
            EventHandler.UnregisterEvent<bool>(gameObject, "AllowInventory", ToggleInventory);
            EventHandler.UnregisterEvent<bool>(gameObject, "EnableCarInput", ToggleCarInput);
            EventHandler.UnregisterEvent<GameObject,Transform>(gameObject, "ShopItemPick", PickupShopItem);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarDrivingSideFinished", OnGetInCarDrivingSideFinished);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarRightSideFinished", OnGetInCarRightSideFinished);
            EventHandler.UnregisterEvent(gameObject, "OnDrivingStarted", DrivingStarted);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "OnDrivingImmidiateStarted", DrivingImmidiateStarted);
            EventHandler.UnregisterEvent(gameObject, "OnGetOutFromDriverSide", OnGetOutFromDriverSide);
            EventHandler.UnregisterEvent(gameObject, "OnDrivingStopped", DrivingStopped);
            EventHandler.UnregisterEvent(gameObject, "OnHangoutSeatStopped", DrivingStopped);
            EventHandler.UnregisterEvent<Vector3, Vector3>(gameObject, "SendDieOnNetwork", SendDieOnNetwork);

            EventHandler.UnregisterEvent(gameObject, "OnHangOutOnSeatStarted", OnHangoutSeatStarted);
            EventHandler.UnregisterEvent(gameObject, "OnOutOfHangOutMode", OnHangoutSeatFinished);

            EventHandler.UnregisterEvent(gameObject, "OnGetOutOfCarImmediate", OnImmidiateGetOutFromCar);
            if (m_view.IsMine)
            {
                EventHandler.UnregisterEvent(gameObject, "AmmoOver", OnAmmoOver);
                EventHandler.UnregisterEvent<bool>(gameObject, "OnControllerGrounded", OnGrounded);
            }
            
        }

        /// <summary>
        /// Forwards the local grounded state to the other clients.
        /// </summary>
        private void OnGrounded(bool isGrounded)
        {
            SendIsGrounded(isGrounded);
        }

        /// <summary>
        /// Each handle is nulled by its own callback once it runs, so only calls still pending are
        /// canceled here.
        /// </summary>
        void CancelSchedulerEvents() {
            if (disableCharacter != null)
            {
               
                Scheduler.Cancel(ref disableCharacter);
            }

            if (driveImmediate != null)
            {
                Scheduler.Cancel(ref driveImmediate);
            }

            if (setDefaultAmmo != null) {
                Scheduler.Cancel(ref setDefaultAmmo);
            }

            if (setDefaultHitDamage != null) {
                Scheduler.Cancel(ref setDefaultHitDamage);
            }
           
        }

        /// <summary>
        /// Arguments are not used; the ability is started on its own.
        /// </summary>
        private void PickupShopItem(GameObject obj,Transform target)
        {

            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.PickupShopItem)].StartAbility();
        }

        /// <summary>
        /// Only the owner sees the out-of-ammo message and the refill button.
        /// </summary>
        public void OnAmmoOver() {
            if (photonView != null && photonView.IsMine)
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("AMMO_OVER"));
                InGameUIManager.Instance.gameplayView.refillAmmoButton.SetActive(true);
            }
        }

        /// <summary>
        /// Confirming leads to a video ad and then a refill; cancelling shows the refill button
        /// again.
        /// </summary>
        public void StartAmmoRefill() {
            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_AND_RIFILL_AMMO"), OnConfirmRefillAmmo, OnCancellRefillAmmo);

        }

        void OnCancellRefillAmmo() {
            InGameUIManager.Instance.gameplayView.refillAmmoButton.SetActive(true);
        }

        /// <summary>
        /// Subscribes to the ad results before showing the ad so that a finish reaches RefillAmmo;
        /// each result handler unsubscribes again.
        /// </summary>
        void OnConfirmRefillAmmo() {
            RegisterVideoAdEvent(true);
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.REFILL_AMMO);
        }

        private void SetAttachedCarFromAbility(CarPropertyAssigner car) {
            SetAttachedCar(car);
        }

        /// <summary>
        /// Puts this player in the car's hangout slot 0; on the owner, player control switches to
        /// None.
        /// </summary>
        void OnHangoutSeatStarted()
        {
            runningAbility = PlayerAbilityTypes.HangoutSeat;
            attachedCar.SetHangOutState(0, this);

            if (m_view.IsMine) {
                DisableInputForHangout();
            }
        }

        /// <summary>
        /// Leaving hangout always goes through the right-side exit ability, whose completion
        /// returns to FreeRoam.
        /// </summary>
        void OnHangoutSeatFinished() {
            runningAbility = PlayerAbilityTypes.GetOutCarRightSide;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].StartAbility();
        }


        /// <summary>
        /// Runs on the owner 0.3 s after Start: opens the RPC gate and starts the immediate-drive
        /// ability, whose "OnDrivingImmidiateStarted" event then switches to Driving.
        /// </summary>
        private void DriveImmediate()
        {
            
            driveImmediate = null;
            enableRpcCalls = true;
            
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.DriveImmidiate)].StartAbility();
        }

        /// <summary>
        /// Back to FreeRoam with the door unlocked; when this client also owns the car it pushes
        /// the lock state.
        /// </summary>
        private void OnGetOutFromDriverSide()
        {
            Debug.Log("Get out from driving...");
            runningAbility = PlayerAbilityTypes.FreeRoam;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].StopAbility();
            attachedCar.IsDoorLocked = false;

            if (m_view.IsMine && attachedCar.GetPhotonView().IsMine) {
                attachedCar.SetCarLockState();
            }
        }

        /// <summary>
        /// attachedCar is checked for null before the door is unlocked, since an immediate exit can
        /// happen without a car.
        /// </summary>
        void OnImmidiateGetOutFromCar() {
            runningAbility = PlayerAbilityTypes.FreeRoam;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.ImmediateOutOfCar)].StopAbility();
            if (attachedCar != null)
            {
                attachedCar.IsDoorLocked = false;
            };
        }

        void OnOutFromRightSideFinished() {
             Debug.Log("Get out from driving...");
            runningAbility = PlayerAbilityTypes.FreeRoam;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].StopAbility();
            attachedCar.IsDoorLocked = false;
        }

        /// <summary>
        /// Turns the engine off and chains into the driver-side exit; that exit's
        /// "OnGetOutFromDriverSide" event later returns the player to FreeRoam.
        /// </summary>
        private void DrivingStopped()
        {
            Debug.Log("Driving stopped...");
            runningAbility = PlayerAbilityTypes.GetOutCarDriverSide;
            GetAttachedCar().ToggleCarEngine(false);
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].StartAbility();
            if (m_view.IsMine)
            {
                InGameUIManager.Instance.gameplayView.OnDrivingStopped();
            }

        }

        /// <summary>
        /// Replaces the immediate-drive ability with the normal Driving ability for the given car.
        /// </summary>
        private void DrivingImmidiateStarted(CarPropertyAssigner car)
        {
            attachedCar = car;
            runningAbility = PlayerAbilityTypes.Driving;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.DriveImmidiate)].StopAbility();
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StartAbility();
        }

        /// <summary>
        /// Engine on and door unlocked on every copy; only the owner updates the UI.
        /// </summary>
        private void DrivingStarted()
        {
            Debug.Log("Driving started...");
            runningAbility = PlayerAbilityTypes.Driving;
            

            GetAttachedCar().ToggleCarEngine(true);
            GetAttachedCar().IsDoorLocked = false;
            if (m_view.IsMine)
            {
                InGameUIManager.Instance.gameplayView.OnDrivingStarted();
            }
        }


        /// <summary>
        /// After a right-side entry, the player drives when the car's Photon owner is the same
        /// actor as this player, and otherwise hangs out on the seat.
        /// </summary>
        private void OnGetInCarRightSideFinished(CarPropertyAssigner car)
        {
            Debug.Log("started driving called...");
            attachedCar = car;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarRightSide)].StopAbility();

            if (m_view.Owner.ActorNumber.Equals(attachedCar.GetPhotonView().Owner.ActorNumber))
            {
                m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StartAbility();
            }
            else {
                m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.HangoutSeat)].StartAbility();

            }
        }


        /// <summary>
        /// A driver-side entry always leads to driving.
        /// </summary>
        private void OnGetInCarDrivingSideFinished(CarPropertyAssigner car)
        {
            Debug.Log("started driving called...");
            attachedCar = car;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarDriverSide)].StopAbility();
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StartAbility();
           
        }


        /// <summary>
        /// Throws KeyNotFoundException for a kind not added in AssignAbilities.
        /// </summary>
        private int GetAbility(PlayerAbilityTypes type) {
            return playerAbilitiesContainer[type];
        }

        /// <summary>
        /// GetAbilityIndex compares exact runtime types, so a subclass of one of these ability
        /// types does not match and its entry becomes -1.
        /// </summary>
        private void AssignAbilities()
        {
            playerAbilitiesContainer = new Dictionary<PlayerAbilityTypes, int>();
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetInCarDriverSide, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.GetInCarLeft>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetInCarRightSide, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.GetInCarRight>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.Driving, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.DriveEVPVehicleFromLeft>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.HangoutSeat, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.CarSeatHangOutPos>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetOutCarDriverSide, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.GetOutCarLeft>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetOutCarRightSide, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.GetOutCarRight>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.DriveImmidiate, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.DriveVehicleImmediate>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.SitOnChair, GetAbilityIndex<SitOnChair>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.StandUpFromChair, GetAbilityIndex<StandUpFromChair>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.PickupShopItem, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.ShopItemPickUp>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.ImmediateOutOfCar, GetAbilityIndex<Opsive.ThirdPersonController.Integrations.EVP.ImmideateOutOfCar>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.Jump, GetAbilityIndex<Opsive.ThirdPersonController.Wrappers.Abilities.Jump>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.Fall, GetAbilityIndex<Opsive.ThirdPersonController.Wrappers.Abilities.Fall>());
        }

        /// <summary>
        /// Index of the first active ability, or 0 when none is active; OnAbilityChangeRPC treats 0
        /// as free roam.
        /// </summary>
        int GetRunningAbility() {

            for (int i =0;i < m_CharacterControl.Abilities.Length;i++) {
                var ability = m_CharacterControl.Abilities[i];
                if (ability.IsActive)
                {
                    return i;
                }
            }

            return 0;
        }


        /// <summary>
        /// Returns the ability index of an ability on the current character.
        /// </summary>
        /// <returns>The index of the ability found within the character's ability array. Returns -1 if the ability can't be found.</returns>
        private int GetAbilityIndex<T>()
        {
            // Uses exact type equality, so subclasses do not match.
            for (int i = 0; i < m_CharacterControl.Abilities.Length; i++)
            {
                var ability = m_CharacterControl.Abilities[i];
                if (typeof(T).Equals(ability.GetType()))
                {
                    return i;
                }
            }

            return -1;
        }

        private void PlayerMovementView_onToggleDrivingMode()
        {
            ToggleDrivingMode();
        }


        /// <summary>
        /// Get-in paths set runningAbility before starting the ability and prefer the driver side;
        /// exit paths only stop the current ability and leave runningAbility to the event handlers.
        /// </summary>
        private void ToggleDrivingMode() {

            if (runningAbility == PlayerAbilityTypes.FreeRoam)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarDriverSide)].CanStartAbility())
                {
                    runningAbility = PlayerAbilityTypes.GetInCarDriverSide;
                    m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarDriverSide)].StartAbility();
                }
                else if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarRightSide)].CanStartAbility())
                {
                    runningAbility = PlayerAbilityTypes.GetInCarRightSide;
                    m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarRightSide)].StartAbility();
                }
            }
            else if (runningAbility == PlayerAbilityTypes.Driving)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].CanStartAbility())
                {
                    m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StopAbility();
                }
            }
            else if (runningAbility == PlayerAbilityTypes.HangoutSeat) {

                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].CanStartAbility())
                {
                    m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.HangoutSeat)].StopAbility();
                }
            }
        }

        /// <summary>
        /// Runs on remote copies 0.5 s after Start: puts the body at the car seat, turns off
        /// gameplay input, uses root motion, makes the rigidbody kinematic so that Update's network
        /// positions are not fought by physics, and stops IK target updates before requesting the
        /// owner's state.
        /// </summary>
        private void DisableCharacter() {

            disableCharacter = null;
            attachedCar = MultiplayerGameManager.Instance.GetCar(m_view.Owner);
            if(attachedCar != null)
                m_CharacterControl.SetPosition(attachedCar.seatHipPositioner.position);
            EventHandler.ExecuteEvent<bool>(gameObject, "OnAllowGameplayInput", false);
            m_CharacterControl.ForceRootMotion = true;
            m_CharacterControl.CapsuleCollider.enabled = true;
            m_CharacterControl.StopMovement();
            m_Rigidbody.isKinematic = true;
            ikController.updateTarget = false;
            GetComponent<ControllerHandler>().enabled = false;
            GetInitialState();
        }

        /// <summary>
        /// Clears its handle first, then loads the selected weapon's ammo; nothing happens without
        /// a selected weapon.
        /// </summary>
        public void SetDefaultAmmo() {
            setDefaultAmmo = null;

            WeaponConfig c = DataManager.Instance.GetCurrentSelectedWeapon();
            if (c != null)
            {
                itemHandler.SetDefaultAmmo(c.primaryItem, c.ammoCountToAddByAd, c.unloadAmmoCountToAddByAd);
            }
        }

        /// <summary>
        /// Called after a finished refill ad, with the same ammo amounts the default setup uses.
        /// </summary>
        public void RefillAmmo() {
            WeaponConfig c = DataManager.Instance.GetCurrentSelectedWeapon();
            if (c != null)
            {
                itemHandler.RefillAmmo(c.primaryItem, c.ammoCountToAddByAd, c.unloadAmmoCountToAddByAd);
            }
        }

        /// <summary>
        /// The owner applies the damage locally and sends it with AllBuffered, which also reaches
        /// late joiners and runs on this client again.
        /// </summary>
        public void SetDefaultHitDamage() {
            setDefaultHitDamage = null;
            WeaponConfig c = DataManager.Instance.GetCurrentSelectedWeapon();

            if (c != null && m_view != null && m_view.IsMine)
            {
                itemHandler.SetDefaultHitDamage(c.primaryItem, c.hitDamage);
                m_view.RPC("SetDefaultHitDamageRPC", RpcTarget.AllBuffered, c.weaponID,c.hitDamage);
            }
        }
        /// <summary>
        /// When equipping is disallowed the toggle is also forced off; it stays interactable only
        /// while allowed.
        /// </summary>
        private void ToggleInventory(bool isEquip)
        {
            
                if (!isEquip)
                {
                    InGameUIManager.Instance.gameplayView.inventoryToggle.isOn = isEquip;
                }
                InGameUIManager.Instance.gameplayView.inventoryToggle.interactable = isEquip;
        }

        /// <summary>
        /// Only the owner switches the control mode.
        /// </summary>
        private void ToggleCarInput(bool isDriving) {
            if (m_view.IsMine) {


                if (isDriving)
                {
                    PlayerControlNetwork.RaiseOnTogglePlayerControl(PlayerControlType.Driving);
                }
                else {
                    PlayerControlNetwork.RaiseOnTogglePlayerControl(PlayerControlType.FreeRoam);
                }
            }
        }


        /// <summary>
        /// The None mode keeps movement and driving controls from acting while the player is hung
        /// out on a car.
        /// </summary>
        private void DisableInputForHangout() {
             PlayerControlNetwork.RaiseOnTogglePlayerControl(PlayerControlType.None);
        }

        /// <summary>
        /// Loads the selected weapon's primary item; nothing happens without a selected weapon.
        /// </summary>
        void LoadInventory()
        {
            WeaponConfig c = DataManager.Instance.GetCurrentSelectedWeapon();
            if (c != null)
            {
                itemHandler.LoadInventory(c.primaryItem);
            }
        }

        void UnloadInventory() {
            itemHandler.UnLoadInventory();
        }

        /// <summary>
        /// Spawns the purchased item with the stored pack index and fires ShopItemPick, which on
        /// the owner starts the pickup ability.
        /// </summary>
        void OnGetShopCallBack(ShopDetails shop)
        {
            GameObject item = shop.InstantiateNetworkItem(shopItemIndex);
            EventHandler.ExecuteEvent<GameObject,Transform>(gameObject, "ShopItemPick", item,shop.interactionTrigger.transform);
        }

        private void GameplayView_onPlayPlayerAnimation(PlayerAnimationTypes type)
        {
        }


        /// <summary>
        /// The inventory toggle loads the selected weapon when on and unloads when off.
        /// </summary>
        private void GameplayView_onToggleInventory(bool state)
        {
            if (state)
            {
                LoadInventory();
            }
            else {
                UnloadInventory();
            }
        }







        /// <summary>
        /// Writes and reads must stay in the same order and count: one bool, then, only when it is
        /// true, 22 ints (6 animator, 3 look position, 3 look direction point, 3 position, 4
        /// rotation, 3 velocity).
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                // The flag goes first so the reader knows whether the ints follow.
                stream.SendNext(CanUpdateTransform);
                if (!CanUpdateTransform)
                {
                    return;
                }
                // Float animator values are scaled by 1000; StateValue and IntDataValue are
                // already ints and go out unscaled.
                stream.SendNext((int)(m_animatorMonitor.HorizontalInputValue * floatPrecisionToSend));
                stream.SendNext((int)(m_animatorMonitor.ForwardInputValue * floatPrecisionToSend));
                stream.SendNext((int)(m_animatorMonitor.YawValue * floatPrecisionToSend));
                stream.SendNext(m_animatorMonitor.StateValue);
                stream.SendNext(m_animatorMonitor.IntDataValue);
                stream.SendNext((int)(m_animatorMonitor.FloatDataValue * floatPrecisionToSend));

                if (m_TargetLookPosition == null) {
                    stream.SendNext(0);
                    stream.SendNext(0);
                    stream.SendNext(0);
                }
                else
                {
                    stream.SendNext((int)(m_targetLookPosition.x * floatPrecisionToSend));
                    stream.SendNext((int)(m_targetLookPosition.y * floatPrecisionToSend));
                    stream.SendNext((int)(m_targetLookPosition.z * floatPrecisionToSend));
                }
                stream.SendNext((int)(m_TargetLookDirectionLookPoint.x * floatPrecisionToSend));
                stream.SendNext((int)(m_TargetLookDirectionLookPoint.y * floatPrecisionToSend));
                stream.SendNext((int)(m_TargetLookDirectionLookPoint.z * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.x * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.y * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.z * floatPrecisionToSend));
                // Quaternion components lie in -1..1, so they keep three decimals, e.g. 0.7071
                // becomes 707.
                stream.SendNext((int)(transform.rotation.x * floatPrecisionToSend));
                stream.SendNext((int)(transform.rotation.y * floatPrecisionToSend));
                stream.SendNext((int)(transform.rotation.z * floatPrecisionToSend));
                stream.SendNext((int)(transform.rotation.w * floatPrecisionToSend));
                // Displacement since the previous write, not divided by time; lastPos starts at
                // the origin, so the first send carries the whole position.
                currentVelocity = transform.position - lastPos; 
                stream.SendNext((int)(currentVelocity.x * floatPrecisionToSend));
                stream.SendNext((int)(currentVelocity.y * floatPrecisionToSend));
                stream.SendNext((int)(currentVelocity.z * floatPrecisionToSend));
                lastPos = transform.position;
            }
            else
            {

                // Returns early when the owner is not in FreeRoam, which also skips the timestamp
                // below.
                canSerializeView = (bool)stream.ReceiveNext();
                if (!canSerializeView) {
                    return;
                }

                // Each int is divided by the same 1000 scale used by the writer.
                m_HorizontalMovement = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_ForwardMovement = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_YawValue = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_StateValue = (int)stream.ReceiveNext();
                m_IntDataValue = (int)stream.ReceiveNext();
                m_FloatDataValue = (int)stream.ReceiveNext() / floatPrecisionToSend;

               
                m_targetLookPosition.x = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_targetLookPosition.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_targetLookPosition.z = (int)stream.ReceiveNext() / floatPrecisionToSend;

                m_TargetLookDirectionLookPoint.x = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_TargetLookDirectionLookPoint.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_TargetLookDirectionLookPoint.z = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerPos.x = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerPos.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerPos.z = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerRot.x = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerRot.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerRot.z = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_correctPlayerRot.w = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_Velocity.x = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_Velocity.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
                m_Velocity.z = (int)stream.ReceiveNext() / floatPrecisionToSend;
            }

            
            // Reached only after a full write or read, so Update always extrapolates from the last
            // full packet.
            m_UpdateTime = Time.time;
        }

        /// <summary>
        /// Switches every child collider except those on objects holding this component or an Item,
        /// so those keep their own setting.
        /// </summary>
        public void SetRagdollColliderTrigger(bool isTrigger) {
            Collider[] cs = transform.GetComponentsInChildren<Collider>();
            foreach (Collider c in cs){
                if (c.GetComponent<PlayerControlNetwork>() == null && c.GetComponent<Item>() == null)
                {
                    c.isTrigger = isTrigger;
                }
            }
        }

        /// <summary>
        /// Restores triggers, re-enables the object, resets the rotation and fires OnRespawn; only
        /// the owner informs others and shows the UI, so a Revive run by the RPC sends nothing
        /// back.
        /// </summary>
        void Revive() {
            SetRagdollColliderTrigger(true);
            gameObject.SetActive(true);
            transform.rotation = Quaternion.identity;
            EventHandler.ExecuteEvent(gameObject, "OnRespawn");
            if (photonView.IsMine)
            {
                photonView.RPC("OnNetworkRespawn", RpcTarget.Others);
                InGameUIManager.Instance.gameplayView.ShowView();
            }
        }

        /// <summary>
        /// Adds or removes all three ad result handlers together, so any one result leaves no
        /// handlers behind.
        /// </summary>
        void RegisterVideoAdEvent(bool register)
        {

            if (register)
            {
                AdManager.onFaileToFinishVideoAd += AdManager_onFaileToFinishVideoAd;
                AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
                AdManager.onVideoAdFinish += AdManager_onVideoAdFinish;
            }
            else {
                AdManager.onFaileToFinishVideoAd -= AdManager_onFaileToFinishVideoAd;
                AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
                AdManager.onVideoAdFinish -= AdManager_onVideoAdFinish;

            }
        }
        /// <summary>
        /// Unsubscribes first, then acts on the purpose the ad was shown for.
        /// </summary>
        void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            RegisterVideoAdEvent(false);
            if (adPurpose == VideoAdPurpose.REVIVE) {
                Revive();
            }

            if (adPurpose == VideoAdPurpose.REFILL_AMMO) {
                RefillAmmo();
            }
        }

        void AdManager_onNoVideoAdAvailable()
        {
            RegisterVideoAdEvent(false);
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"));
        }

        /// <summary>
        /// Declining the revive ad leaves the match for the garage.
        /// </summary>
        public void OnConfirmationNo() {
            InGameUIManager.Instance.pauseView.ONJumpToGarageFromMultiplayer();
        }

        /// <summary>
        /// Subscribes before showing the ad so that a finish reaches Revive.
        /// </summary>
        public void OnConfirmWatchAd() {
            RegisterVideoAdEvent(true);
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.REVIVE);
        }

        void AdManager_onFaileToFinishVideoAd(VideoAdPurpose adPurpose)
        {
            RegisterVideoAdEvent(false);
        }

        /// <summary>
        /// Makes colliders solid for the ragdoll, tells other clients where and with what force the
        /// player died, then offers a revive ad.
        /// </summary>
        public void SendDieOnNetwork(Vector3 position, Vector3 force)
        {
            SetRagdollColliderTrigger(false);
            photonView.RPC("OnNetworkDie", RpcTarget.Others, position, force);
            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_AND_REVIVE"), OnConfirmWatchAd, OnConfirmationNo);


        }

        /// <summary>
        /// Sends the started ability's index together with the actor number of the car's Photon
        /// owner, which the receiver passes to GetCar.
        /// </summary>
        public void OnAbilityChange(Ability ability)
        {
            if (m_view.IsMine)
            {
                photonView.RPC("OnAbilityChangeRPC", RpcTarget.Others, ability.Index, attachedCar.GetPhotonView().Owner.ActorNumber);
            }
        }

        /// <summary>
        /// Asks the owning client for its current ability and requests item state, then opens the
        /// RPC gate.
        /// </summary>
        private void GetInitialState() {
            photonView.RPC("RequestGetInitialState", m_view.Owner, PhotonNetwork.LocalPlayer.ActorNumber);
            itemHandler.GetInitialItemState();
            enableRpcCalls = true;
        }

        public void SendShopItemPurchase(ItemKeeper itemConfig) {
            // The config is sent as JSON and deserialized to the same type on receipt.
            photonView.RPC("OnShopItemPurchased", RpcTarget.Others, JsonConvert.SerializeObject(itemConfig));

        }

        /// <summary>
        /// Applies the cloth locally and buffers it for others, so players joining later also
        /// receive it.
        /// </summary>
        public void SendCharacterClothesToAll() {
            GetComponent<PlayerClothSetter>().SetCharacterCloth(PlayerManager.instance.playerData.PlayerClothID);
            photonView.RPC("OnGetPlayerConfigs", RpcTarget.OthersBuffered, PlayerManager.instance.playerData.PlayerClothID);
        }

        public void SendIsGrounded(bool state) {
            // Sent unbuffered; only clients already in the room get it.
            photonView.RPC("OnGroundedStatusRPC", RpcTarget.Others, state);
        }

        [PunRPC]
        public void OnGroundedStatusRPC(bool isGrounded)
        {
            // Mirrors the owner's grounded flag and re-raises the grounded event locally; when a
            // jump is running, landing stops it.
            m_CharacterControl.Grounded = isGrounded;
            EventHandler.ExecuteEvent<bool>(gameObject, "OnControllerGrounded", isGrounded);
           
            if (isGrounded && runningAbility == PlayerAbilityTypes.Jump)
            {
                m_CharacterControl.Abilities[playerAbilitiesContainer[PlayerAbilityTypes.Jump]].StopAbility(true);
             }

        }

        [PunRPC]
        public void OnGetPlayerConfigs(int clothIndex)
        {
            // Applies the cloth the owner sent.
            GetComponent<PlayerClothSetter>().SetCharacterCloth(clothIndex);
        }

        [PunRPC]
        public void OnShopItemPurchased(string itemConfig) {
            // Stores the pack index, then asks for the shop by id; the item is spawned in
            // OnGetShopCallBack.
            ItemKeeper c = JsonConvert.DeserializeObject<ItemKeeper>(itemConfig);
            this.shopItemIndex = c.packIndex;
             GameManager.RaiseOnGetShopWithId(c.shopId,OnGetShopCallBack);
        }

        [PunRPC]
        public void OnNetworkRespawn()
        {
            // Revive on a remote copy does not send this RPC again, since it only does that on the
            // owner.
            Revive();
        }

        [PunRPC]
        public void OnNetworkDie(Vector3 position,Vector3 force)
        {
            // Ignored until the gate opens, then makes colliders solid and passes the death
            // position and force on to the ragdoll handlers.
            if (enableRpcCalls) {
                SetRagdollColliderTrigger(false);
                EventHandler.ExecuteEvent<Vector3,Vector3>(gameObject, "OnDieRpcReceive",position,force);
            }
        }
        [PunRPC]

        public void OnAbilityChangeRPC(int abilityIndex,int carViewId)
        {
           // Indexes outside the Abilities array are dropped; the index only matches the owner's
           // ability when both clients have the abilities in the same order.
           if(enableRpcCalls)
            {
                if (abilityIndex < 0 || abilityIndex >= m_CharacterControl.Abilities.Length)
                {
                    return;
                }
                attachedCar = MultiplayerGameManager.Instance.GetCar(carViewId);
                // Stops whatever ability is active before switching; index 0 then stops all
                // abilities instead of starting one.
                m_CharacterControl.Abilities[GetRunningAbility()].StopAbility(true);
                if (abilityIndex == 0)
                {
                    // this is free roam
                    m_CharacterControl.TryStopAllAbilities(true);
                }
                else
                {
                    m_CharacterControl.Abilities[abilityIndex].StartAbility();
                }
            }
        }
        [PunRPC]
        public void RequestGetInitialState(int ID)
        {
            // Runs on the owner and replies only to the requester with its current ability and car
            // owner.
            if (enableRpcCalls)
            {
                photonView.RPC("OnAbilityChangeRPC", MultiplayerGameManager.Instance.GetPlayerById(ID), GetRunningAbility(), attachedCar.GetPhotonView().Owner.ActorNumber);
            }
        }

        [PunRPC]
        public void NetworkChairPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            // Stored for the chair abilities on this copy to use.
            networkChairPosition = pos;
            networkChairRotation = rot;
         
        }

        [PunRPC]
        public void SetDefaultHitDamageRPC(int weaponId,int hitDamage)
        {
            // Looks up the weapon by id on this client and applies the damage the sender chose; an
            // unknown id is ignored.
            WeaponConfig c = DataManager.Instance.GetWeaponConfigById(weaponId);
            if (c != null)
            {
                itemHandler.SetDefaultHitDamage(c.primaryItem, hitDamage);
            }
        }
    }
}
