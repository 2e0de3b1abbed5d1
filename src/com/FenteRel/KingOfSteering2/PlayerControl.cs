/*
 * Runs the local player's car interaction as a small state machine over Opsive character
 * abilities, with runningAbility recording the current phase. Awake maps each phase to an ability
 * index, and Start seats the player in the game manager's car and starts the immediate-drive
 * ability half a second later. UI requests through ToggleDrivingMode start or stop the get-in and
 * get-out abilities. Completion events delivered through the Opsive EventHandler then set
 * runningAbility, start the next ability and switch the engine and gameplay UI. Input changes are
 * rebroadcast as the static togglePlayerControl event, and a stab while on foot leads, after three
 * seconds, to the static playerGetBusted event.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Wrappers;
using EventHandler = Opsive.ThirdPersonController.EventHandler;
using RigidbodyCharacterController = Opsive.ThirdPersonController.RigidbodyCharacterController;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Opsive.ThirdPersonController.Integrations.EVP;
using Opsive.ThirdPersonController.Wrappers.Abilities;
using System.Collections;
using TorveVel.Templates.CarConfigurations;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// The PlayerController should be attached to the player. It is responsible for initializating all of the necessary variables and 
    /// propogating events that the UI system views on.
    /// </summary>
    [RequireComponent(typeof(RigidbodyCharacterController))]
    public class PlayerControl : MonoBehaviour
    {
        public delegate void OnPlayerGetBusted();
        /// <summary>
        /// Static, so subscribers hear every PlayerControl instance and need no reference to one.
        /// </summary>
        public static event OnPlayerGetBusted playerGetBusted;
        private void RaiseOnPlayerGetBusted()
        {
            if (playerGetBusted != null)
            {
                playerGetBusted();
            }
        }

        /// <summary>
        /// Carries the new control mode, the car involved (possibly null) and the player that
        /// raised it.
        /// </summary>
        public delegate void TogglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, PlayerControl player);
        public static event TogglePlayerControl togglePlayerControl;

        /// <summary>
        /// Public and static, so any code can raise the toggle on behalf of a player.
        /// </summary>
        public static void RaiseOnTogglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, PlayerControl player)
        {
            if (togglePlayerControl != null)
            {
                togglePlayerControl(control, contactCar, player);
            }
        }

        public LayerMask carLayer;
        /// <summary>
        /// Starts as Driving because Start seats the player in a car and begins the immediate-drive
        /// ability.
        /// </summary>
        public PlayerAbilityTypes runningAbility = PlayerAbilityTypes.Driving;
        public float maxDistanceToGetInCar = 5f;
        /// <summary>
        /// Set by Start from the game manager, by the get-in and immediate-drive completion
        /// handlers and by SetAttachedCar. DrivingStarted and DrivingStopped require it to be
        /// non-null.
        /// </summary>
        private CarPropertyAssigner attachedCar;
        private RigidbodyCharacterController m_CharacterControl;
        /// <summary>
        /// Maps each phase to its index in m_CharacterControl.Abilities, so the abilities can be
        /// addressed by phase rather than by position.
        /// </summary>
        private Dictionary<PlayerAbilityTypes, int> playerAbilitiesContainer;

        /// <summary>
        /// Cache references.
        /// </summary>
        private void Awake()
        {
            // The ability map is built here because OnEnable's handlers and Start's delayed call
            // both use GetAbility, and Awake runs before either.
            m_CharacterControl = GetComponent<RigidbodyCharacterController>();
            AssignAbilities();

        }

        private void Start()
        {
            // bring player seat ready
            attachedCar = GameManager.Instance.playerCar;
            if (attachedCar != null)
            {
                 // Snaps the character to the seat's hip point so the immediate-drive ability
                 // starts from inside the car.
                 m_CharacterControl.SetPosition(attachedCar.seatHipPositioner.position);
            }
            // Looked up by name, so renaming DriveImmediate silently stops the call. It runs even
            // when no car was found.
            Invoke("DriveImmediate", 0.5f);
        }

        /// <summary>
        /// Propogate the events.
        /// </summary>
        private void OnEnable()
        {
            // Register for character events. These events are processed by the UI.
            RegisterEvents();
        }

        /// <summary>
        /// Unregister for the events when the PlayerController is disabled.
        /// </summary>
        private void OnDisable()
        {
            UnRegisterEvents();
        }

        public void ResetPlayer()
        {
            Revive();
        }

        public bool CanVictimAbleToStab()
        {
            // Only a player on foot can be stabbed.
            if (runningAbility == PlayerAbilityTypes.FreeRoam)
                return true;
            else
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
            // Only FreeRoam maps to FreeRoam. Every other phase, including Die and the get-in and
            // get-out phases, reports Driving.
            if (runningAbility == PlayerAbilityTypes.FreeRoam)
                return PlayerControlType.FreeRoam;
            else
                return PlayerControlType.Driving;
        }

        /// <summary>
        /// Returns to on-foot play by ending the Die ability and sending "OnRespawn" to this
        /// object.
        /// </summary>
        public void Revive()
        {
            Debug.Log("Revive..");
            runningAbility = PlayerAbilityTypes.FreeRoam;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Die)].StopAbility();
            EventHandler.ExecuteEvent(gameObject, "OnRespawn");
        }

        public void GetStabbed()
        {
            if (runningAbility == PlayerAbilityTypes.FreeRoam)
            {
                // The event carries Vector3.zero, the player's position and the first AI cop's
                // object, so GameManager.Instance.aiCops must hold at least one entry.
                EventHandler.ExecuteEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeathDetails", Vector3.zero, transform.position, GameManager.Instance.aiCops[0].gameObject);
                // Setting Die at once means a second stab fails the FreeRoam check, so the busted
                // event is scheduled only once per death.
                runningAbility = PlayerAbilityTypes.Die;
                StartCoroutine(WaitAndExecute(3f, RaiseOnPlayerGetBusted));
            }
        }

        /// <summary>
        /// Applies the same per-phase checks as ToggleDrivingMode without starting or stopping
        /// anything, and any other phase gives false.
        /// </summary>
        public bool CanInteractWithCar()
        {
            if (runningAbility == PlayerAbilityTypes.FreeRoam)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarDriverSide)].CanStartAbility())
                    return true;
                else if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarRightSide)].CanStartAbility())
                    return true;
            }
            else if (runningAbility == PlayerAbilityTypes.Driving)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].CanStartAbility())
                    return true;
            }
            else if (runningAbility == PlayerAbilityTypes.HangoutSeat)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].CanStartAbility())
                    return true;
            }
            return false;
        }

        #region private methods
        /// <summary>
        /// These are the EventHandler names that the abilities raise on this object. A name must
        /// match exactly, and its generic argument must match the type sent, or the handler is not
        /// invoked.
        /// </summary>
        void RegisterEvents()
        {
            PlayerMovementView.onToggleDrivingMode += PlayerMovementView_onToggleDrivingMode;
            GameplayView.onPlayPlayerAnimation += GameplayView_onPlayPlayerAnimation;
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", SetAttachedCarFromAbility);
            EventHandler.RegisterEvent<bool>(gameObject, "AllowInventory", ToggleInventory);
            EventHandler.RegisterEvent<bool>(gameObject, "EnableCarInput", ToggleCarInput);
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarDrivingSideFinished", OnGetInCarDrivingSideFinished);
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarRightSideFinished", OnGetInCarRightSideFinished);
            EventHandler.RegisterEvent(gameObject, "OnDrivingStarted", DrivingStarted);
            EventHandler.RegisterEvent<CarPropertyAssigner>(gameObject, "OnDrivingImmidiateStarted", DrivingImmidiateStarted);
            EventHandler.RegisterEvent(gameObject, "OnGetOutFromDriverSide", OnGetOutFromDriverSide);
            EventHandler.RegisterEvent(gameObject, "OnGetOutFromRightSide", OnOutFromRightSideFinished);
            EventHandler.RegisterEvent(gameObject, "OnDrivingStopped", DrivingStopped);
            EventHandler.RegisterEvent(gameObject, "OnHangOutOnSeatStarted", OnHangoutSeatStarted);
            EventHandler.RegisterEvent(gameObject, "OnOutOfHangOutMode", OnHangoutSeatFinished);
          


        }

        /// <summary>
        /// Unregister for the events.
        /// </summary>
        void UnRegisterEvents()
        {
            PlayerMovementView.onToggleDrivingMode -= PlayerMovementView_onToggleDrivingMode;
            GameplayView.onPlayPlayerAnimation -= GameplayView_onPlayPlayerAnimation;
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", SetAttachedCarFromAbility);
            EventHandler.UnregisterEvent<bool>(gameObject, "AllowInventory", ToggleInventory);
            EventHandler.UnregisterEvent<bool>(gameObject, "EnableCarInput", ToggleCarInput);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarDrivingSideFinished", OnGetInCarDrivingSideFinished);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "OnGetInCarRightSideFinished", OnGetInCarRightSideFinished);
            EventHandler.UnregisterEvent(gameObject, "OnDrivingStarted", DrivingStarted);
            EventHandler.UnregisterEvent<CarPropertyAssigner>(gameObject, "OnDrivingImmidiateStarted", DrivingImmidiateStarted);
            EventHandler.UnregisterEvent(gameObject, "OnGetOutFromDriverSide", OnGetOutFromDriverSide);
            EventHandler.UnregisterEvent(gameObject, "OnGetOutFromRightSide", OnOutFromRightSideFinished);
            EventHandler.UnregisterEvent(gameObject, "OnDrivingStopped", DrivingStopped);
            EventHandler.UnregisterEvent(gameObject, "OnHangoutSeatStopped", DrivingStopped);
            EventHandler.UnregisterEvent(gameObject, "OnHangOutOnSeatStarted", OnHangoutSeatStarted);
            EventHandler.UnregisterEvent(gameObject, "OnOutOfHangOutMode", OnHangoutSeatFinished);

            
        }

        /// <summary>
        /// Lets an ability pass in the car it reached before the get-in finishes.
        /// </summary>
        void SetAttachedCarFromAbility(CarPropertyAssigner car)
        {           
            SetAttachedCar(car);
            
        }

        /// <summary>
        /// Entered only through "OnHangOutOnSeatStarted". ToggleDrivingMode in this phase stops the
        /// hang-out ability, which leads to OnHangoutSeatFinished.
        /// </summary>
        void OnHangoutSeatStarted()
        {
            runningAbility = PlayerAbilityTypes.HangoutSeat;
        }
        void OnHangoutSeatFinished()
        {
            // Records the get-out phase before starting its ability, and "OnGetOutFromRightSide"
            // later returns the player to FreeRoam.
            runningAbility = PlayerAbilityTypes.GetOutCarRightSide;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].StartAbility(); ;
        }
        void DriveImmediate()
        {
            // Starts the immediate-drive ability, whose completion event
            // "OnDrivingImmidiateStarted" reaches DrivingImmidiateStarted.
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.DriveImmidiate)].StartAbility();
        }
        void OnGetOutFromDriverSide()
        {
            Debug.Log("Get out from driving...");

            // Last step of the driver-side exit, which leaves the player on foot and ends the
            // get-out ability.
            runningAbility = PlayerAbilityTypes.FreeRoam;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].StopAbility();

        }
        void OnOutFromRightSideFinished()
        {
            Debug.Log("Get out from driving...");

            runningAbility = PlayerAbilityTypes.FreeRoam;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].StopAbility();

        }

        /// <summary>
        /// Runs after the driving ability has been stopped, for example by ToggleDrivingMode. It
        /// turns the engine off, begins the driver-side exit and tells the gameplay view.
        /// </summary>
        void DrivingStopped()
        {
            Debug.Log("Driving stopped...");
            runningAbility = PlayerAbilityTypes.GetOutCarDriverSide;
            
            GetAttachedCar().ToggleCarEngine(false);
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].StartAbility();
            InGameUIManager.Instance.gameplayView.OnDrivingStopped();
        }

        /// <summary>
        /// Swaps the immediate-drive ability for the normal driving ability, making the Start
        /// sequence end in the same state as a normal get-in.
        /// </summary>
        void DrivingImmidiateStarted(CarPropertyAssigner car)
        {
            attachedCar = car;
            runningAbility = PlayerAbilityTypes.Driving;
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.DriveImmidiate)].StopAbility();
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StartAbility();
        }

        /// <summary>
        /// The car must already be attached by a get-in or immediate-drive handler, because the
        /// engine and door lock are changed on it here.
        /// </summary>
        void DrivingStarted()
        {
            Debug.Log("Driving started...");

            runningAbility = PlayerAbilityTypes.Driving;
            GetAttachedCar().ToggleCarEngine(true);
            GetAttachedCar().IsDoorLocked = false;
            InGameUIManager.Instance.gameplayView.OnDrivingStarted();
        }

        /// <summary>
        /// runningAbility is left as GetInCarRightSide here and becomes Driving only when
        /// "OnDrivingStarted" arrives.
        /// </summary>
        void OnGetInCarRightSideFinished(CarPropertyAssigner car)
        {
            Debug.Log("started driving called...");

            attachedCar = car;

            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarRightSide)].StopAbility();
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StartAbility();
            
        }
        /// <summary>
        /// Same handoff as the right side: the get-in ability ends and the driving ability starts
        /// for the given car.
        /// </summary>
        void OnGetInCarDrivingSideFinished(CarPropertyAssigner car)
        {
            Debug.Log("started driving called...");

            attachedCar = car;

            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetInCarDriverSide)].StopAbility();
            m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StartAbility();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a phase missing from the map, such as FreeRoam.
        /// </summary>
        int GetAbility(PlayerAbilityTypes type)
        {
            return playerAbilitiesContainer[type];
        }

        void AssignAbilities()
        {
             playerAbilitiesContainer = new Dictionary<PlayerAbilityTypes, int>();

             
            // Every phase the class starts or stops is registered once. Add would throw on a
            // duplicate key if a phase were registered twice.
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetInCarDriverSide, GetAbilityIndex<GetInCarLeft>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetInCarRightSide, GetAbilityIndex<GetInCarRight>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.Driving, GetAbilityIndex<DriveEVPVehicleFromLeft>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.HangoutSeat, GetAbilityIndex< CarSeatHangOutPos >());             
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetOutCarDriverSide, GetAbilityIndex < GetOutCarLeft >());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.GetOutCarRightSide, GetAbilityIndex < GetOutCarRight >());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.DriveImmidiate, GetAbilityIndex<DriveVehicleImmediate>());
            playerAbilitiesContainer.Add(PlayerAbilityTypes.Die, GetAbilityIndex<Die>());
            

        }

        /// <summary>
        /// Returns the first active ability's index in array order, and also returns 0 when no
        /// ability is active.
        /// </summary>
        int GetRunningAbility()
        {
            for (int i = 0; i < m_CharacterControl.Abilities.Length; i++)
            {
                if (m_CharacterControl.Abilities[i].IsActive)
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Matches the exact runtime type, so a subclass of T does not count. When no ability
        /// matches, the result is -1 and it is stored in the map as is.
        /// </summary>
        int GetAbilityIndex<T>()
        {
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

        void PlayerMovementView_onToggleDrivingMode()
        {
            ToggleDrivingMode();
        }

        /// <summary>
        /// On foot, the driver side is tried before the right side. In a car, only the current
        /// ability is stopped, and the completion events then carry out the exit.
        /// </summary>
        void ToggleDrivingMode()
        {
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
                // Checks whether the exit can start but stops the driving ability, because
                // DrivingStopped starts the exit afterwards.
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarDriverSide)].CanStartAbility())
                {
                    m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.Driving)].StopAbility();
                }

            }
            else if (runningAbility == PlayerAbilityTypes.HangoutSeat)
            {
                if (m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.GetOutCarRightSide)].CanStartAbility())
                {
                    m_CharacterControl.Abilities[GetAbility(PlayerAbilityTypes.HangoutSeat)].StopAbility();
                }
            }
        }

        void ToggleInventory(bool isEquip)
        {
        }

        /// <summary>
        /// With true, listeners receive Driving. With false, they receive FreeRoam only if the
        /// phase is already FreeRoam, and otherwise None, for example while an exit is still
        /// recorded.
        /// </summary>
        void ToggleCarInput(bool isDriving)
        {
            Debug.Log("Current Running : " + runningAbility);
            if (isDriving)
            {
                RaiseOnTogglePlayerControl(PlayerControlType.Driving, attachedCar, this);
            }
            else
            {
                if (runningAbility == PlayerAbilityTypes.FreeRoam)
                {
                    RaiseOnTogglePlayerControl(PlayerControlType.FreeRoam, attachedCar, this);
                }
                else
                {
                    RaiseOnTogglePlayerControl(PlayerControlType.None, attachedCar, this);
                }
            }
        }

        void LoadInventory()
        {
        }

        void UnloadInventory()
        {
        }

        /// <summary>
        /// Needs attachedCar to be set and to carry a FuelController.
        /// </summary>
        void SetFuleController(bool isEnabled)
        {
            attachedCar.GetComponent<FuelController>().SetFuelMeterEnabledAccordingToCarStatus(isEnabled);
        }
        #endregion

        void GameplayView_onPlayPlayerAnimation(PlayerAnimationTypes type)
        {
        }
        
        /// <summary>
        /// Runs as a coroutine on this component, so the action does not run if the object is
        /// deactivated or destroyed during the wait.
        /// </summary>
        IEnumerator WaitAndExecute(float time, System.Action action)
        {
            yield return new WaitForSeconds(time);
            action();
        }
    }
}
