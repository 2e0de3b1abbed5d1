/*
 * Moves a garage character between sitting in the selected car and standing free, and dresses and
 * arms it. Start applies the saved outfit; enabling an outfit writes the police flag to
 * DataManager, and SetDefaultWeapon reads that flag to choose a weapon ID before SetHandWeapon
 * spawns it. onCarChanged from UIManager stores the car and seats the character, and while driving
 * mode is on Update pins it to the car seat every frame. The car entry and exit coroutines poll
 * IKHandler flags and then set controlType, which gates any weapon spawning.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TorveVel.Templates.CarConfigurations
{
    public partial class GarageCharacter : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy; if several instances exist, the last one to
        /// wake holds it.
        /// </summary>
        public static GarageCharacter Instance;
        public com.FenteRel.KingOfSteering2.IKHandler ikHandler;
        public List<PlayerClothConfig> playerClothConfigs;
        public List<WeaponPoint> weaponPoint;
        public Transform characterUIIndicator;
        /// <summary>
        /// Starts as None, so the SetHandWeapon call made from Start does nothing until a car
        /// coroutine sets Driving or FreeRoam.
        /// </summary>
        private PlayerControlType controlType = PlayerControlType.None;
        /// <summary>
        /// Source of the seat, steering-hand, feet and driver-door transforms read by the
        /// coroutines below.
        /// </summary>
        private CarPropertyAssigner garageCar;
        /// <summary>
        /// Read by ControlInCarMovement; the entry and exit coroutines set it back to false when
        /// they finish.
        /// </summary>
        private bool isSwitchingInProcess = false;
        /// <summary>
        /// While true, MaintainSeatPosition copies the seat hip pose onto the character every
        /// frame.
        /// </summary>
        private bool wantMaintainPosition;
        /// <summary>
        /// Spawned weapon, parented under a weapon point and destroyed before a replacement is
        /// created.
        /// </summary>
        private GameObject weaponInHand;

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable so a disabled character ignores car
            // changes.
            com.FenteRel.KingOfSteering2.UIManager.onCarChanged += UIManager_onCarChanged;
        }

        private void OnDisable()
        {
            com.FenteRel.KingOfSteering2.UIManager.onCarChanged -= UIManager_onCarChanged;
        }

        private void Start()
        {
            // Needs PlayerManager.instance and its playerData to exist by the time Start runs.
            Initialize();
        }

        private void Update()
        {
            MaintainSeatPosition();

            // Outside driving this re-spawns whatever DataManager has selected; with controlType
            // still None the call returns without effect.
            if (Input.GetKeyDown(KeyCode.W) && controlType != PlayerControlType.Driving)
            {
                SetHandWeapon();
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Every outfit is disabled before the chosen one is enabled. Enable sets the police flag
        /// before SetDefaultWeapon reads it, so this order matters. An out-of-range index throws
        /// only after all outfits are already disabled.
        /// </summary>
        public void SetCharacterCloth(int index)
        {
            foreach (PlayerClothConfig pconfig in playerClothConfigs)
            {
                pconfig.Disable();
            }

            playerClothConfigs[index].Enable();
            SetDefaultWeapon();
        }

        /// <summary>
        /// Kinematic body and seat pinning switch together: with true, the transform is moved each
        /// frame by code instead of being simulated.
        /// </summary>
        public void EnableDrivingMode(bool state)
        {
            GetComponent<Rigidbody>().isKinematic = state;
            wantMaintainPosition = state;
        }

        /// <summary>
        /// Seat pinning and driving IK are released first; controlType stays Driving until
        /// CarOutAnimationHelper sees the exit animation end.
        /// </summary>
        public void GetOutOfCar()
        {
            EnableDrivingMode(false);
            ikHandler.StartDrivingTargets(false);
            StartCoroutine(CarOutAnimationHelper());
        }

        public void GetInCar()
        {
            // The weapon and its IK layer are removed before the entry animation starts.
            ResetHandWeapon();
            StartCoroutine(WaitAndExecuteCarInAnimation());
        }

        /// <summary>
        /// Only a police outfit can get weapon ID 1, and only if that weapon is unlocked or not
        /// first-time-used and also CanUse; every other path stores -1. Example: police, IsUnlocked
        /// false, IsFirstTimeUsed true gives -1.
        /// </summary>
        public void SetDefaultWeapon()
        {
            if (com.FenteRel.KingOfSteering2.DataManager.Instance.IsPolice)
            {
                var cur_weapon = com.FenteRel.KingOfSteering2.DataManager.Instance.GetWeaponConfigById(1);
                if (cur_weapon.IsUnlocked || !cur_weapon.IsFirstTimeUsed)
                {
                    if (cur_weapon.CanUse)
                    {
                        com.FenteRel.KingOfSteering2.DataManager.Instance.selectedWeaponID = 1;
                    }
                    else
                    {
                        com.FenteRel.KingOfSteering2.DataManager.Instance.selectedWeaponID = -1;
                    }
                }
                else
                {
                    com.FenteRel.KingOfSteering2.DataManager.Instance.selectedWeaponID = -1;
                }
            }
            else
            {
                com.FenteRel.KingOfSteering2.DataManager.Instance.selectedWeaponID = -1;
            }
            SetHandWeapon();
        }

        public void SetHandWeapon()
        {
            // Nothing happens before the first car coroutine sets a control type.
            if (controlType != PlayerControlType.None)
            {
                var cur_weapon = com.FenteRel.KingOfSteering2.DataManager.Instance.GetCurrentSelectedWeapon();
                // A null selection removes any held weapon instead of spawning one.
                if (cur_weapon != null)
                {
                    if (weaponInHand != null)
                    {
                        GameObject.Destroy(weaponInHand);
                    }

                    // The held weapon is destroyed first; if no weapon point matches weaponName,
                    // no new one is spawned.
                    Transform point = GetWeaponPoint(cur_weapon.weaponName);
                    if (point != null)
                    {
                        // Spawned at the origin, then parented and given a zero local pose so it
                        // sits exactly on the point.
                        weaponInHand = Instantiate(cur_weapon.weaponPrefab, Vector3.zero, Quaternion.identity);
                        weaponInHand.transform.SetParent(point);
                        weaponInHand.transform.localPosition = Vector3.zero;
                        weaponInHand.transform.localRotation = Quaternion.identity;
                        // Two-handed weapons supply a child named "LH" as the left-hand target;
                        // one-handed ones pass null, so IKHandler skips left-hand weapon IK.
                        Transform lefthand = cur_weapon.twoHanded ? weaponInHand.transform.Find("LH") : null;
                        ikHandler.SetWeaponIK(lefthand, cur_weapon.animatorStatName);
                    }
                }
                else
                {
                    if (weaponInHand != null)
                        ResetHandWeapon();
                }
            }
        }

        public void ResetHandWeapon()
        {
            ikHandler.ResetWeaponIK();
            GameObject.Destroy(weaponInHand);
            weaponInHand = null;
        }

        #region Car

        /// <summary>
        /// Requires both a stored car and driving mode.
        /// </summary>
        private void MaintainSeatPosition()
        {
            if (garageCar != null && wantMaintainPosition)
            {
                transform.position = garageCar.seatHipPositioner.position;
                transform.rotation = garageCar.seatHipPositioner.rotation;
            }
        }

        private void ControlInCarMovement()
        {
            // While no switch is in progress, the animator's "Steer" float is held at zero.
            if (isSwitchingInProcess) return;
            ikHandler.thisAnimator.SetFloat("Steer", 0f);
        }
        #endregion

        private void UIManager_onCarChanged()
        {
            // StartCoroutine runs WaitAndGetInCar up to its first yield at once, so the character
            // is placed at the seat before driving mode turns on.
            garageCar = com.FenteRel.KingOfSteering2.UIManager.Instance.SelectedCar;
            StartCoroutine(WaitAndGetInCar());
            EnableDrivingMode(true);
        }

        #region Animations

        /// <summary>
        /// Waits waitTime plus 0.35 s, then turns local rotation toward a yaw of -60°. speed =
        /// 120/42 ≈ 2.86 per second, so t passes 1 after about 0.35 s. Only rotation changes.
        /// </summary>
        private IEnumerator MovePlayerToSpecificPosition(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            float speed = 120.0f / 42f;

            float t = 0;

            yield return new WaitForSeconds(0.35f);
            Vector3 startpos = transform.localPosition;
            Quaternion startRot = transform.localRotation;

            while (t < 1)
            {
                t += Time.deltaTime * speed;
                transform.localRotation = Quaternion.Lerp(startRot, Quaternion.Euler(0, -60, 0), t);
                yield return 0;
            }
        }

        /// <summary>
        /// Turns the character to the seat hip rotation; speed 1/0.3 ≈ 3.33 per second gives about
        /// 0.3 s. Position is left as it is.
        /// </summary>
        private IEnumerator MovePlayerToDoorPosition()
        {
            float speed = 1f / 0.3f;

            float t = 0;

            Vector3 startpos = transform.position;
            Quaternion startRot = transform.rotation;

            Vector3 endPos = garageCar.seatHipPositioner.position;
            Quaternion endRot = garageCar.seatHipPositioner.rotation;

            while (t < 1)
            {
                t += Time.deltaTime * speed;
                transform.rotation = Quaternion.Lerp(startRot, endRot, t);
                yield return 0;
            }
        }

        private IEnumerator WaitAndGetInCar()
        {
            // Placed on the seat with a fixed 45° yaw, then one frame passes before any IK work.
            transform.position = garageCar.seatHipPositioner.position;
            transform.rotation = Quaternion.Euler(0f, 45f, 0f);

            yield return 0;

            // The Driving trigger is set only if layer 0 isn't already in the driving state, so a
            // repeat car change doesn't queue it again.
            if (!ikHandler.IsDrivingRunning())
            {
                ikHandler.SetForDrivingMode(garageCar.leftSteerHandPositioner, garageCar.rightSteerHandPositioner, garageCar.leftFeetPositioner, garageCar.rightFeetPositioner);
            }

            ikHandler.SetDrivingIK(garageCar.leftSteerHandPositioner, garageCar.rightSteerHandPositioner, garageCar.leftFeetPositioner, garageCar.rightFeetPositioner);
            // Targets are assigned first; driving IK is turned on 0.2 s later, and control becomes
            // Driving after that.
            yield return new WaitForSeconds(0.2f);
            ikHandler.StartDrivingTargets(true);

            controlType = PlayerControlType.Driving;
        }

        private IEnumerator WaitAndExecuteCarInAnimation()
        {
            // If no car change has happened yet, UIManager's current selection is used.
            if (garageCar == null)
            {
                garageCar = com.FenteRel.KingOfSteering2.UIManager.Instance.SelectedCar;
            }

            yield return StartCoroutine(MovePlayerToDoorPosition());

            com.FenteRel.KingOfSteering2.CarDoorController door = garageCar.driverSideDoor;
            ikHandler.OpenCarDoorAnimation(true, door);

            float elasped = 0f;
            // Ends when IKHandler reports driving or after about 1 s of frame time, whichever
            // comes first; setup then proceeds either way.
            while (!ikHandler.GetDriveStatus() && elasped < 1f)
            {
                elasped += Time.deltaTime;
                yield return 0;
            }

            ikHandler.SetForDrivingMode(garageCar.leftSteerHandPositioner, garageCar.rightSteerHandPositioner, garageCar.leftFeetPositioner, garageCar.rightFeetPositioner);
            EnableDrivingMode(true);

            controlType = PlayerControlType.Driving;

            isSwitchingInProcess = false;
        }

        private IEnumerator CarOutAnimationHelper()
        {
            // SetForFreeRoam opens the door over 0.25 s and raises the exit-running flag that the
            // loop below waits on.
            com.FenteRel.KingOfSteering2.CarDoorController door = garageCar.driverSideDoor;
            ikHandler.SetForFreeRoam(door, 0.25f);

            // Runs in parallel and starts turning after 1 s; the exit wait doesn't wait for it.
            StartCoroutine(MovePlayerToSpecificPosition(1f));

            while (ikHandler.GetCarOutAnimationStatus())
            {
                yield return 0;
            }
            isSwitchingInProcess = false;
            controlType = PlayerControlType.FreeRoam;
            // Only a police outfit with a selected weapon (ID ≥ 0) is re-armed after leaving the
            // car.
            if (com.FenteRel.KingOfSteering2.DataManager.Instance.IsPolice && com.FenteRel.KingOfSteering2.DataManager.Instance.selectedWeaponID >= 0)
            {
                SetHandWeapon();
            }
        }

        #endregion

        private void Initialize()
        {
            SetCharacterCloth(com.FenteRel.KingOfSteering2.PlayerManager.instance.playerData.PlayerClothID);
        }

        /// <summary>
        /// Linear search by name; the first match wins and null means no point is configured.
        /// </summary>
        private Transform GetWeaponPoint(string name)
        {
            for (int i = 0; i < weaponPoint.Count; i++)
            {
                if (weaponPoint[i].name == name)
                {
                    return weaponPoint[i].weaponPoint;
                }
            }
            return null;
        }
    }

    [System.Serializable]
    public partial class PlayerClothConfig
    {
        public SkinnedMeshRenderer clothObect;

        public string clothTextureName;

        public bool isPolice;
        public GameObject[] connectedObject;

        /// <summary>
        /// Loads "CharacterData/" + clothTextureName from Resources; a missing or non-texture asset
        /// gives null, which is still assigned. Reading .material gives the renderer its own
        /// material instance. SetDefaultWeapon depends on the police flag written at the end.
        /// </summary>
        public void Enable()
        {
            Texture tex = Resources.Load("CharacterData/" + clothTextureName) as Texture;
            clothObect.material.SetTexture("_MainTex", tex);
            clothObect.enabled = true;

            foreach (GameObject g in connectedObject)
            {
                g.SetActive(true);
            }

            com.FenteRel.KingOfSteering2.DataManager.Instance.IsPolice = isPolice;
        }

        /// <summary>
        /// Clears the texture reference and asks Unity to unload assets nothing references any
        /// more; SetCharacterCloth calls this once per outfit.
        /// </summary>
        public void Disable()
        {
            clothObect.enabled = false;
            clothObect.material.mainTexture = null;
            foreach (GameObject g in connectedObject)
            {
                g.SetActive(false);
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Also drops the mesh and the renderer reference, so this config can't be enabled or
        /// disabled afterwards.
        /// </summary>
        public void DisableAndDestroy()
        {
            clothObect.enabled = false;
            clothObect.material.mainTexture = null;
            clothObect.sharedMesh = null;
            clothObect = null;
            foreach (GameObject g in connectedObject)
            {
                g.SetActive(false);
            }
        }
    }
}
