/*
 * Configures a car instance: it applies looks (rims, decals, eyes, body cover, paint) from saved,
 * networked or gallery data, builds wheel mounts and jumper objects around the four wheels, adds
 * light-flare blocking triggers, and adjusts the drift camera height and the Ackerman reference
 * point. One of Initialize, InitializeNetworkCar, InitializeGalleryCarData or InitializeRandom is
 * the entry point, and Start calls InitializeRandom itself for police cars. SetWheelMounts must
 * run before SetStandardJumpers, because each jumper is handed the mount point that SetWheelMounts
 * stores in jumperMountPoints; Update then keeps the jumpers on the wheels while liveUpdateJumper
 * is set. It also tracks players seated in hangout slots, a door lock flag that the owning client
 * sends over Photon, and player-car health lost to police hits.
 */
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using FenteRel.Extentions.EVP5;
using FenteRel.PaintSystem;
using UnityEngine;
using VehiclePhysics;

namespace TorveVel.Templates.CarConfigurations
{
    public partial class CarPropertyAssigner : MonoBehaviour
    {
        public string carName;
        public string carShortName;
        public int carId;

        public bool isLocked;

        public CarLevel carLevel;

        public int unlockGoldPrice;

        public MeshRenderer mainBody;
        public GameObject bodyCover;
        /// <summary>
        /// Parent for the jumper group and the two light-blocker triggers; blocker positions are
        /// worked out in this object's local space.
        /// </summary>
        [SerializeField] private GameObject playerCarBody;
        public Color defaultColor = Color.white;

        [Range(0.1f, 1)] public float defaultGlosiness = 0.5f;

        /// <summary>
        /// Holds the front and rear axles with their wheel transforms and colliders, which the
        /// mount, jumper, blocker and rim code all read.
        /// </summary>
        public TyreAttributes carTyre;

        public Transform carCollider;

        public Transform leftSteerHandPositioner;
        public Transform rightSteerHandPositioner;

        public Transform seatHipPositioner;
        public Transform leftFeetPositioner;
        public Transform rightFeetPositioner;

        public CarDoorController driverSideDoor;
        public CarDoorController rightSideDoor;
        public CarTriggerProperties leftSideTriggerProperties;
        public CarTriggerProperties rightSideTriggerProperties;

        public bool isPoliceCar;
        /// <summary>
        /// Loses 5 per hit from a police AI car and is clamped to 0..100, so a full car pauses the
        /// game on the 20th hit.
        /// </summary>
        public float playerCarHealth = 100;
        /// <summary>
        /// Wheel mounts are built only when this is true and wheelMountPrefab is assigned.
        /// </summary>
        public bool placeWheelMount = true;

        /// <summary>
        /// Local position of the left mounts; the right mounts mirror x, so the default 0.18
        /// becomes -0.18 there.
        /// </summary>
        [Header("Mount")] public Vector3 wheelMountOffset = new Vector3(0.18f, 0, 0);
        [SerializeField] private GameObject wheelMountPrefab;

        /// <summary>
        /// Filled by SetWheelMounts in the order FL, FR, RL, RR; SetStandardJumpers passes entry i
        /// to jumper i, so both must keep this order.
        /// </summary>
        public Transform[] jumperMountPoints = new Transform[4];
        /// <summary>
        /// Renderers switched by EnableWheelMount and DisableWheelMount; entries stay as set in the
        /// inspector, or null, if no mounts were built.
        /// </summary>
        public MeshRenderer[] jumperMountMesh = new MeshRenderer[4];

        /// <summary>
        /// When true the jumpers follow the wheels every frame; otherwise they are placed once when
        /// created.
        /// </summary>
        public bool liveUpdateJumper;
        /// <summary>
        /// Added in the car's own axes; the right-side jumpers use it with x negated.
        /// </summary>
        public Vector3 jumperOffset = new Vector3(0.4f, 0.3f, 0);
        [SerializeField] private GameObject jumperPrefab;
        /// <summary>
        /// Jumper transforms in the same FL, FR, RL, RR order as the mount points.
        /// </summary>
        private Transform[] jumpersTrans = new Transform[4];

        public bool hasDecalPresets;
        /// <summary>
        /// With this set, only the first decal object is ever shown and its texture is scrolled to
        /// pick the preset, with decalPresets.Length taken as the number of presets in the texture.
        /// </summary>
        public bool hasSingleDecalMat;
        public GameObject[] decalPresets;

        /// <summary>
        /// A slot counts as taken when its playerTransform is non-null.
        /// </summary>
        public List<HangoutPlayer> hangoutSlots = new List<HangoutPlayer>();

        public HangoutCamera hangOutCamera;

        [Header("New Refrence from Car Properties")]
        public Vector3 positionDisplace = new Vector3(0, -1, 0);

        public Color defaultRimColor = Color.white;
        public Transform carBodyUIViewer;
        public Transform carDecalsUIViewer;
        public Transform[] carWheelCameraView;
        public Transform centerOfMass;
        public Transform carEyesUIPositioner;
        /// <summary>
        /// At most one entry is left active by the eye setters.
        /// </summary>
        [SerializeField] private GameObject[] carEyesSet;
        private bool _isDoorLocked;

        /// <summary>
        /// Null for cars with no network view; when set, its ownership decides whether lock changes
        /// are sent and whether lights stay enabled.
        /// </summary>
        public NetworkCarController attachedNetworkCarView;
        public VehicleControllerHelper vehicleControllerHelper;

        /// <summary>
        /// True when no slot holds a player, which includes an empty slot list.
        /// </summary>
        public bool IsHangoutSlotEmpty
        {
            get
            {
                for (int i = 0; i < hangoutSlots.Count; i++)
                {
                    if (hangoutSlots[i].playerTransform != null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public bool IsDoorLocked
        {
            get => _isDoorLocked;
            // Only the owning client sends the RPC, so a change goes out once; every client still
            // updates its own copy of the flag.
            set
            {
                if (attachedNetworkCarView != null)
                {
                    if (attachedNetworkCarView.PhotonView.IsMine)
                    {
                        attachedNetworkCarView.SendCarLockChangedRPC(value);
                    }
                }

                _isDoorLocked = value;
            }
        }

        /// <summary>
        /// Waits 0.2 seconds, then hands the game's main car camera to the hangout camera.
        /// </summary>
        private IEnumerator WaitAndInitHangoutCam()
        {
            yield return new WaitForSeconds(0.2f);
            hangOutCamera.Initialize(GameManager.Instance.raccCamera.attachedCamera);
        }

        private void Start()
        {
            // centerOfMass.localPosition is used as the Rigidbody's local centre of mass, so the
            // values line up only when that transform sits directly under the car root; Start
            // needs both a Rigidbody and centerOfMass set.
            GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
            vehicleControllerHelper = GetComponent<VehicleControllerHelper>();
            if (isPoliceCar)
            {
                InitializeRandom();
            }

            if (hangOutCamera)
            {
                // The hangout camera is set up only for Local and Network car types.
                if ((GetComponent<CarConfigController>().carType == CarType.Local ||
                     GetComponent<CarConfigController>().carType == CarType.Network))
                {
                    StartCoroutine(WaitAndInitHangoutCam());
                }
            }

            // For any type other than Local the right door controller is switched on; Local cars
            // keep whatever state the door had.
            if (GetComponent<CarConfigController>().carType != CarType.Local)
            {
                rightSideDoor.enabled = true;
            }

            DoCameraHightAdjustment();

            if (attachedNetworkCarView != null)
            {
                // On clients that do not own the car, the light controller is turned off.
                if (!attachedNetworkCarView.PhotonView.IsMine)
                {
                    GetComponent<EVPVehicleLightController>().enabled = false;
                }
            }
        }

        private void Update()
        {
            if (liveUpdateJumper)
            {
                UpdateJumperPos();
            }
        }

        /// <summary>
        /// Detaches every seated player so they are not destroyed with the car, then forces each
        /// one with a PlayerControlNetwork out of hangout mode; the slot references themselves are
        /// left in place.
        /// </summary>
        public void BeforeDestroyCleanUpCar()
        {
            for (int i = 0; i < hangoutSlots.Count; i++)
            {
                if (hangoutSlots[i].playerTransform != null)
                {
                    hangoutSlots[i].playerTransform.SetParent(null);

                    PlayerControlNetwork player =
                        hangoutSlots[i].playerTransform.GetComponent<PlayerControlNetwork>();
                    if (player != null)
                    {
                        player.ImmediateGetOutOfHangoutMode();
                    }
                }
            }
        }

        public void OnCollisionEnter(Collision c)
        {
            // Counts only hits from objects tagged PoliceAI, on a non-police car that is the
            // game's current player car.
            if (c.transform.CompareTag("PoliceAI") && !isPoliceCar && GameManager.Instance.playerCar == this)
            {
                AdditiveUIManager.instance.cameraFlashView.ShowHitEffect();
                // For example 100 becomes 95, and 5 becomes 0; the clamp keeps the value from
                // going below zero.
                playerCarHealth = Mathf.Clamp(playerCarHealth - 5, 0, 100);
                // Time scale is set to zero to freeze the game before the game manager is told the
                // health is gone.
                if (System.Math.Abs(playerCarHealth) < Mathf.Epsilon)
                {
                    Time.timeScale = 0;
                    GameManager.Instance.OnCarHealthEmpty();
                }
            }
        }

        private IEnumerator WaitAndDestroy(GameObject destroyable)
        {
            yield return new WaitForEndOfFrame();
        }

        #region CAR EYES FUNCTIONS

        public bool HasCarEyes()
        {
            return (carEyesSet.Length > 0);
        }

        public int GetTotalCarEyesCount()
        {
            return carEyesSet.Length;
        }

        public GameObject[] GetCarEyes()
        {
            return carEyesSet;
        }

        /// <summary>
        /// Hides every eye set, then shows the one at index if it is below the array length; an
        /// index at or past the end leaves all hidden. A call with one argument resolves to this
        /// overload rather than the one with storeData, because C# prefers the candidate that needs
        /// no default value, so this one never writes to the saved config.
        /// </summary>
        public void SetCarEyes(int index)
        {
            for (int i = 0; i < carEyesSet.Length; i++)
            {
                carEyesSet[i].SetActive(false);
            }

            if (index < carEyesSet.Length)
            {
                carEyesSet[index].SetActive(true);
            }
        }

        #endregion

        #region POLICE FUNCTIONS

        /// <summary>
        /// Depends on vehicleControllerHelper, which Start and every Initialize method fetch.
        /// </summary>
        public void ToggleCarEngine(bool enable)
        {
            vehicleControllerHelper.CanControll = enable;
        }

        #endregion

        #region HANGOUT PLAYER FUNCTIONS

        /// <summary>
        /// Detaches seated players from the car but leaves their references in the slots.
        /// </summary>
        public void UnParentAllHangoutPlayers(GameObject destroyable)
        {
            for (int i = 0; i < hangoutSlots.Count; i++)
            {
                if (hangoutSlots[i].playerTransform != null)
                {
                    hangoutSlots[i].playerTransform.SetParent(null);
                }
            }

            StartCoroutine(WaitAndDestroy(destroyable));
        }

        /// <summary>
        /// Returns the first free slot, or null when all are taken or the list is empty;
        /// GetNextHangOutIndex scans the same way, so its index matches this slot.
        /// </summary>
        public HangoutPlayer GetNextHangOutPlace()
        {
            for (int i = 0; i < hangoutSlots.Count; i++)
            {
                if (hangoutSlots[i].playerTransform == null)
                {
                    return hangoutSlots[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns -1 when no slot is free.
        /// </summary>
        public int GetNextHangOutIndex()
        {
            for (int i = 0; i < hangoutSlots.Count; i++)
            {
                if (hangoutSlots[i].playerTransform == null)
                {
                    return i;
                }
            }

            return -1;
        }

        public Photon.Pun.PhotonView GetPhotonView()
        {
            if (attachedNetworkCarView == null)
            {
                // Logs when the car has no network view.
                Debug.LogError("Photon view not found");
            }

            return attachedNetworkCarView.PhotonView;
        }

        public void SetHangOutState(int slotIndex, NetworkCharacter hangOutPlayer, bool isOld)
        {
        }

        /// <summary>
        /// Players owned by the same Photon actor as the car are not seated. A different owner is
        /// put in the slot, and if that player is local the hangout camera is switched on; null
        /// clears the slot and switches the camera back off. Every other slot is then cleared, so
        /// at most one slot is taken afterwards. Example: slot 2 with a remote player leaves only
        /// slot 2 set and logs "SitOnBonnet".
        /// </summary>
        public void SetHangOutState(int slotIndex, PlayerControlNetwork hangOutPlayer)
        {
            Debug.LogError("Set hangout state for hangout index: " + slotIndex);
            if (hangOutPlayer != null)
            {
                if (GetPhotonView().Owner.ActorNumber !=
                    hangOutPlayer.GetComponent<Photon.Pun.PhotonView>().Owner.ActorNumber)
                {
                    hangoutSlots[slotIndex].playerTransform = hangOutPlayer.transform;
                    if (hangOutPlayer.PhotonView.IsMine)
                    {
                        if (hangOutCamera != null) hangOutCamera.SetCameraEnabled(true, false);
                    }
                }
            }
            else
            {
                Debug.LogError("Set hangout null");
                hangoutSlots[slotIndex].playerTransform = null;
                if (hangOutCamera != null) hangOutCamera.SetCameraEnabled(false, true);
            }

            for (int i = 0; i < hangoutSlots.Count; i++)
            {
                if (i != slotIndex)
                {
                    hangoutSlots[i].playerTransform = null;
                }
            }

            // The analytics event is logged for slotIndex even when the player was not seated
            // because of the owner check.
            AnalyticsManager.Instance.LogHangOutEvent(GetHangoutPosName(slotIndex));
        }

        /// <summary>
        /// Indexes 0 to 4 map to the names below; any other value, negative ones included, gives
        /// "Default", the same as 0.
        /// </summary>
        public string GetHangoutPosName(int index)
        {
            switch (index)
            {
                case 0:
                    return "Default";
                case 1:
                    return "WindowHangout";
                case 2:
                    return "SitOnBonnet";
                case 3:
                    return "LieOnRoof";

                case 4:
                    return "BootSpaceSit";
            }

            return "Default";
        }

        public bool GetHangOutState()
        {
            // Returns true when the car is empty, not when someone is hanging out.
            return IsHangoutSlotEmpty;
        }

        public int GetTotalHangoutPlaces()
        {
            return hangoutSlots.Count;
        }

        public bool IsAllHangoutPlaceIsEmpty()
        {
            for (int i = 0; i < hangoutSlots.Count; i++)
            {
                if (hangoutSlots[i].playerTransform != null) return false;
            }

            return true;
        }

        public HangoutPlayer GetHangOutPropertiesAt(int index)
        {
            // Only the upper bound is checked before indexing.
            if (index >= hangoutSlots.Count)
            {
                Debug.Log("Hangout slot out of range");
                return null;
            }

            return hangoutSlots[index];
        }

        /// <summary>
        /// Local games never lock, and the car's owner is never locked out. For anyone else the
        /// lock flag applies only while every hangout slot is empty; while someone is hanging out
        /// the result is true whatever the flag says. Example: flag false, one slot taken, a
        /// non-owner view gives true.
        /// </summary>
        public bool IsCarDoorLocked(Photon.Pun.PhotonView view)
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                return false;
            }
            else
            {
                if (view.Owner.ActorNumber.Equals(GetPhotonView().Owner.ActorNumber))
                {
                    return false;
                }

                if (IsHangoutSlotEmpty)
                {
                    return IsDoorLocked;
                }
            }

            return true;
        }

        public void SetCarLockState()
        {
            // Yes locks and No unlocks, both through IsDoorLocked, so the owner also sends the
            // change to other clients.
            AdditiveUIManager.instance.confirmationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOCK_CAR"),
                () => IsDoorLocked = true, () => { IsDoorLocked = false; }, ConfirmationDialogType.YesNo);
        }


        /// <summary>
        /// Does no bounds check on index. Writes the choice to the saved config unless storeData is
        /// false, which the network and gallery paths pass so that another car's eyes do not
        /// replace the local player's saved choice.
        /// </summary>
        public void SetCarEyes(int index, bool storeData = true)
        {
            for (int i = 0; i < carEyesSet.Length; i++)
            {
                carEyesSet[i].SetActive(false);
            }

            carEyesSet[index].SetActive(true);
            if (storeData)
            {
                DataManager.Instance.CarConfig.SelectedCarEyesIndex = index;
            }
        }

        public void ToggleCarPoster(bool state)
        {
            bodyCover.SetActive(state);
        }

        #endregion

        public void PlayerCarInteractionControl_togglePlayerControl(PlayerControlType control)
        {
            // Only police cars react: control is on while the player is in Driving mode and off
            // for any other mode.
            if (isPoliceCar)
            {
                if (control == PlayerControlType.Driving)
                {
                    vehicleControllerHelper.CanControll = true;
                }
                else
                {
                    vehicleControllerHelper.CanControll = false;
                }
            }
        }

        #region CAR PROPERTIES FUNCTIONS

        /// <summary>
        /// Loads the local player's car from the saved config in DataManager; police cars get only
        /// the tyre setup and the Ackerman coroutine here. The coroutine is started by its name
        /// string, which is looked up at run time, so renaming SetAckermanPosition also needs this
        /// string changed.
        /// </summary>
        public void Initialize()
        {
            vehicleControllerHelper = GetComponent<VehicleControllerHelper>();
            // Every setup path calls InitWheelColliders first, before the tyre config, mounts,
            // jumpers and blockers that use the axles.
            carTyre.InitWheelColliders(vehicleControllerHelper);
            carTyre.Initialize();
            if (!isPoliceCar)
            {
                if (placeWheelMount && wheelMountPrefab != null)
                {
                    SetWheelMounts();
                }

                // Jumpers are built whenever jumperPrefab is set, even if no mounts were placed,
                // and then take jumperMountPoints entries as they stand.
                if (jumperPrefab != null)
                {
                    SetStandardJumpers();
                }

                if (hasDecalPresets)
                {
                    SetPresetDecal(DataManager.Instance.CarConfig.PresetDecalId);
                }

                if (carEyesSet.Length > 0)
                {
                    // One argument picks the SetCarEyes overload without storeData, which checks
                    // the index against the array length.
                    SetCarEyes(DataManager.Instance.CarConfig.SelectedCarEyesIndex);
                }

                ToggleCarPoster(DataManager.Instance.CarConfig.BodyCoverActivateState);

                SetTyreRimColor(DataManager.Instance.CarConfig.RimColor, true);

                SetLightBlockerCollider();
                GetComponent<CarPainter>().UpdateDecalData();
            }

            StartCoroutine("SetAckermanPosition");
        }

        /// <summary>
        /// Applies a remote car's config: the same cosmetic steps as Initialize but with no police
        /// check, nothing written to local saves, no rim colour call and no Ackerman coroutine.
        /// </summary>
        public void InitializeNetworkCar(NetworkCarConfig carProperties)
        {
            vehicleControllerHelper = GetComponent<VehicleControllerHelper>();
            carTyre.InitWheelColliders(vehicleControllerHelper);
            carTyre.InitializeNetworkConfig(carProperties);
            if (placeWheelMount && wheelMountPrefab != null)
            {
                SetWheelMounts();
            }

            if (jumperPrefab != null)
            {
                SetStandardJumpers();
            }

            if (hasDecalPresets)
            {
                SetPresetDecal(carProperties.decalId);
            }

            if (carEyesSet.Length > 0)
            {
                SetCarEyes(carProperties.eyeId, false);
            }

            ToggleCarPoster(carProperties.isBC);

            SetLightBlockerCollider();
            GetComponent<CarPainter>().UpdateNetworkCarPaintData(carProperties);
        }

        /// <summary>
        /// Same steps as the network path, using a gallery CarConfig and the collection paint data.
        /// </summary>
        public void InitializeGalleryCarData(CarConfig carProperties)
        {
            vehicleControllerHelper = GetComponent<VehicleControllerHelper>();
            carTyre.InitWheelColliders(vehicleControllerHelper);
            carTyre.InitializeGalleryCarConfig(carProperties);
            if (placeWheelMount && wheelMountPrefab != null)
            {
                SetWheelMounts();
            }

            if (jumperPrefab != null)
            {
                SetStandardJumpers();
            }

            if (hasDecalPresets)
            {
                SetPresetDecal(carProperties.PresetDecalId);
            }

            if (carEyesSet.Length > 0)
            {
                SetCarEyes(carProperties.CarEyeId, false);
            }

            ToggleCarPoster(carProperties.IsBCEnabled);

            SetLightBlockerCollider();
            GetComponent<CarPainter>().UpdateCarCollectionPaintData(carProperties);
        }

        /// <summary>
        /// Used for police cars from Start: rims are random and only mounts and jumpers are built,
        /// with no decals, eyes, poster, blockers or paint.
        /// </summary>
        public void InitializeRandom()
        {
            vehicleControllerHelper = GetComponent<VehicleControllerHelper>();
            carTyre.InitWheelColliders(vehicleControllerHelper);
            carTyre.InitializeRandomRims();
            if (placeWheelMount && wheelMountPrefab != null)
            {
                SetWheelMounts();
            }

            if (jumperPrefab != null)
            {
                SetStandardJumpers();
            }
        }

        /// <summary>
        /// Adds a thin trigger box above each axle on the Ignore Raycast layer, 4 wide, 2 tall and
        /// 0.2 deep in body space, with no rotation relative to the body. Each call adds a new pair
        /// of objects.
        /// </summary>
        private void SetLightBlockerCollider()
        {
            GameObject frontCol = new GameObject("Collider - Light Flare Blocker Front");
            GameObject backCol = new GameObject("Collider - Light Flare Blocker Back");

            frontCol.transform.SetParent(playerCarBody.transform);
            Vector3 frontPos = playerCarBody.transform.InverseTransformPoint(carTyre.frontAxle.rightWheelCollider
                .transform.position);
            // The right wheel's x would put the box to one side, so x is zeroed to centre it
            // across the car; y is raised 0.5 above the wheel centre.
            frontPos.x = 0;
            frontPos.y += 0.5f;
            frontCol.transform.localPosition = frontPos;
            frontCol.transform.localEulerAngles = Vector3.zero;
            frontCol.transform.localScale = Vector3.one;
            frontCol.layer = LayerMask.NameToLayer("Ignore Raycast");
            BoxCollider fce = frontCol.AddComponent<BoxCollider>();
            fce.isTrigger = true;
            fce.size = new Vector3(4, 2, 0.2f);

            backCol.transform.SetParent(playerCarBody.transform);
            Vector3 backPos =
                playerCarBody.transform.InverseTransformPoint(carTyre.rearAxle.rightWheelCollider.transform.position);
            backPos.x = 0;
            backPos.y += 0.5f;
            backCol.transform.localPosition = backPos;
            backCol.transform.localEulerAngles = Vector3.zero;
            backCol.transform.localScale = Vector3.one;
            backCol.layer = LayerMask.NameToLayer("Ignore Raycast");
            BoxCollider bce = backCol.AddComponent<BoxCollider>();
            bce.isTrigger = true;
            bce.size = new Vector3(4, 2, 0.2f);
        }

        public void SetTyreRim(int index)
        {
            carTyre.SetCarRims(index);
        }

        public void SetTyreRimColor(Color rimColor, bool forceAssign = false)
        {
            carTyre.SetTyreRimColor(rimColor);
        }

        /// <summary>
        /// Hides all presets first. With one material, id picks the scroll offset id / count; for
        /// example 4 presets and id 2 give a vertical offset of 0.5, and a negative id leaves it
        /// hidden. Otherwise only the preset whose index equals id is shown, so an id out of range
        /// shows none.
        /// </summary>
        public void SetPresetDecal(int id)
        {
            foreach (GameObject g in decalPresets)
            {
                g.gameObject.SetActive(false);
            }

            if (hasSingleDecalMat)
            {
                if (id >= 0)
                {
                    decalPresets[0].SetActive(true);
                    float offset = (1f / decalPresets.Length) * id;
                    decalPresets[0].GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex",
                        new Vector2(0, offset));
                }
                else
                {
                    decalPresets[0].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < decalPresets.Length; i++)
                {
                    decalPresets[i].gameObject.SetActive(i == id);
                }
            }
        }

        public void EnableWheelMount()
        {
            // Only the first entry is checked for null before all are switched.
            if (jumperMountMesh[0] != null)
            {
                for (int i = 0; i < jumperMountMesh.Length; i++)
                {
                    jumperMountMesh[i].enabled = true;
                }
            }
        }

        public void DisableWheelMount()
        {
            if (jumperMountMesh[0] != null)
            {
                for (int i = 0; i < jumperMountMesh.Length; i++)
                {
                    jumperMountMesh[i].enabled = false;
                }
            }
        }

        #endregion

        private void DoCameraHightAdjustment()
        {
            // Looks for the camera config named "DriftProCamConfig" (the last match wins), turns
            // off its head motion, and moves it to the height of the main body's top.
            if (GetComponent<FenteRel.VehicleCamera.CameraTargetSetup>())
            {
                FenteRel.VehicleCamera.CameraTargetSetup setup = GetComponent<FenteRel.VehicleCamera.CameraTargetSetup>();
                FenteRel.VehicleCamera.SinglePointConfig driftCam = null;
                for (int i = 0; i < setup.cameraConfigs.Length; i++)
                {
                    if (setup.cameraConfigs[i].name.Equals("DriftProCamConfig"))
                    {
                        driftCam = (FenteRel.VehicleCamera.SinglePointConfig) setup.cameraConfigs[i].config;
                    }
                }

                // Unity's object test, false when no config was found.
                if (driftCam)
                {
                    if (driftCam.GetComponent<VPHeadMotion>() != null)
                    {
                        driftCam.GetComponent<VPHeadMotion>().enabled = false;
                    }

                    // bounds.max is the world-space top corner of the body's box; after converting
                    // it into the camera parent's space, x and z are zeroed so only the height is
                    // taken from the body.
                    Vector3 bodySize = mainBody.bounds.max;

                    Vector3 v = driftCam.transform.parent.InverseTransformPoint(bodySize);
                    v.x = 0;
                    v.z = 0;
                    driftCam.transform.localPosition = v;
                }
            }
        }

        /// <summary>
        /// For each wheel, creates an empty parent at the origin of the wheel's grandparent, adds a
        /// WheelBreakLockHelper tied to that wheel and its collider, and puts a mount instance
        /// under it. Left mounts are turned 180 degrees around y and use the offset as is; right
        /// mounts keep the prefab rotation and mirror x. The child "Suspension Connected Point" and
        /// the first MeshRenderer of each mount go into the arrays at 0 FL, 1 FR, 2 RL, 3 RR.
        /// </summary>
        private void SetWheelMounts()
        {
            GameObject parent;
            GameObject mount;

            parent = new GameObject("Wheel Mount Parent FL");
            parent.transform.SetParent(carTyre.frontAxle.leftWheel.parent.parent);
            parent.transform.localPosition = Vector3.zero;

            parent.AddComponent<WheelBreakLockHelper>().SetWheel(carTyre.frontAxle.leftWheel,
                carTyre.frontAxle.leftWheelCollider);
            mount = Instantiate(wheelMountPrefab, parent.transform);
            mount.name = "Wheel Mount FL";
            mount.transform.localPosition = wheelMountOffset;
            mount.transform.localEulerAngles = new Vector3(0, 180, 0);
            // Find returns null if the prefab has no child with this name, and that null is then
            // passed on to the jumper.
            jumperMountPoints[0] = mount.transform.Find("Suspension Connected Point");
            jumperMountMesh[0] = mount.GetComponentInChildren<MeshRenderer>();

            parent = new GameObject("Wheel Mount Parent FR");
            parent.transform.SetParent(carTyre.frontAxle.rightWheel.parent.parent);
            parent.transform.localPosition = Vector3.zero;

            parent.AddComponent<WheelBreakLockHelper>().SetWheel(carTyre.frontAxle.rightWheel,
                carTyre.frontAxle.rightWheelCollider);
            mount = Instantiate(wheelMountPrefab, parent.transform);
            mount.name = "Wheel Mount FR";
            mount.transform.localPosition = new Vector3(-wheelMountOffset.x, wheelMountOffset.y, wheelMountOffset.z);
            jumperMountPoints[1] = mount.transform.Find("Suspension Connected Point");
            jumperMountMesh[1] = mount.GetComponentInChildren<MeshRenderer>();

            parent = new GameObject("Wheel Mount Parent RL");
            parent.transform.SetParent(carTyre.rearAxle.leftWheel.parent.parent);
            parent.transform.localPosition = Vector3.zero;

            parent.AddComponent<WheelBreakLockHelper>().SetWheel(carTyre.rearAxle.leftWheel,
                carTyre.rearAxle.leftWheelCollider);
            mount = Instantiate(wheelMountPrefab, parent.transform);
            mount.name = "Wheel Mount RL";
            mount.transform.localPosition = wheelMountOffset;
            mount.transform.localEulerAngles = new Vector3(0, 180, 0);
            jumperMountPoints[2] = mount.transform.Find("Suspension Connected Point");
            jumperMountMesh[2] = mount.GetComponentInChildren<MeshRenderer>();

            parent = new GameObject("Wheel Mount Parent RR");
            parent.transform.SetParent(carTyre.rearAxle.rightWheel.parent.parent);
            parent.transform.localPosition = Vector3.zero;

            parent.AddComponent<WheelBreakLockHelper>().SetWheel(carTyre.rearAxle.rightWheel,
                carTyre.rearAxle.rightWheelCollider);
            mount = Instantiate(wheelMountPrefab, parent.transform);
            mount.name = "Wheel Mount RR";
            mount.transform.localPosition = new Vector3(-wheelMountOffset.x, wheelMountOffset.y, wheelMountOffset.z);
            jumperMountPoints[3] = mount.transform.Find("Suspension Connected Point");
            jumperMountMesh[3] = mount.GetComponentInChildren<MeshRenderer>();
        }

        /// <summary>
        /// Creates a "Jumpers" group under the body with four instances, links each to the mount
        /// point of the same index, then places them once. Each call makes a new group and
        /// overwrites jumpersTrans.
        /// </summary>
        public void SetStandardJumpers()
        {
            GameObject parent = new GameObject("Jumpers");
            parent.transform.SetParent(playerCarBody.transform);
            parent.transform.localPosition = Vector3.zero;

            GameObject jumper;

            jumper = Instantiate(jumperPrefab, parent.transform);
            jumper.name = "Jumper FL";
            jumpersTrans[0] = jumper.transform;

            jumper.GetComponent<SuspensionHelper>().SetWheelMountTransform(jumperMountPoints[0]);

            jumper = Instantiate(jumperPrefab, parent.transform);
            jumper.name = "Jumper FR";
            jumpersTrans[1] = jumper.transform;

            jumper.GetComponent<SuspensionHelper>().SetWheelMountTransform(jumperMountPoints[1]);

            jumper = Instantiate(jumperPrefab, parent.transform);
            jumper.name = "Jumper RL";
            jumpersTrans[2] = jumper.transform;

            jumper.GetComponent<SuspensionHelper>().SetWheelMountTransform(jumperMountPoints[2]);

            jumper = Instantiate(jumperPrefab, parent.transform);
            jumper.name = "Jumper RR";
            jumpersTrans[3] = jumper.transform;

            jumper.GetComponent<SuspensionHelper>().SetWheelMountTransform(jumperMountPoints[3]);

            UpdateJumperPos();
        }

        /// <summary>
        /// Places each jumper at its wheel's world position plus jumperOffset turned into the car's
        /// orientation; TransformDirection applies rotation only, not scale. With the default (0.4,
        /// 0.3, 0), the left jumpers sit 0.4 along the car's right axis and 0.3 up, and the right
        /// jumpers sit 0.4 the other way.
        /// </summary>
        private void UpdateJumperPos()
        {
            if (jumpersTrans != null && jumpersTrans.Length == 4 && carTyre.frontAxle.leftWheel != null)
            {
                jumpersTrans[0].position = carTyre.frontAxle.leftWheel.position +
                                           transform.TransformDirection(jumperOffset);
                jumpersTrans[1].position = carTyre.frontAxle.rightWheel.position +
                                           transform.TransformDirection(new Vector3(-jumperOffset.x, jumperOffset.y,
                                               jumperOffset.z));
                jumpersTrans[2].position = carTyre.rearAxle.leftWheel.position +
                                           transform.TransformDirection(jumperOffset);
                jumpersTrans[3].position = carTyre.rearAxle.rightWheel.position +
                                           transform.TransformDirection(new Vector3(-jumperOffset.x, jumperOffset.y,
                                               jumperOffset.z));
            }
        }

        /// <summary>
        /// After 4 seconds, casts a ray straight down for up to 7 units from the steering Ackerman
        /// reference. On a hit, the reference takes the hit point's height in the car root's space
        /// as its local y and 0 as its x, keeping its z; with no hit it stays where it is.
        /// </summary>
        private IEnumerator SetAckermanPosition()
        {
            yield return new WaitForSeconds(4);

            Transform tf = transform.GetComponent<VPVehicleController>().steering.ackermanReference;

            RaycastHit hi;
            if (Physics.Raycast(tf.position, Vector3.down, out hi, 7))
            {
                Vector3 targetPos = tf.localPosition;
                targetPos.y = transform.InverseTransformPoint(hi.point).y;
                targetPos.x = 0;
                tf.localPosition = targetPos;
            }
        }
    }
}
