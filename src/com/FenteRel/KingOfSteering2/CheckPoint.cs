/*
 * Runs a roadside police checkpoint. Entering its trigger against the checkpoint's facing opens a
 * fine popup. Entering in the same direction starts a three-second timer, after which a car slower
 * than 3 is stopped and the spawned officer walks over. Leaving starts a watch that sends police
 * after the car once it is 50 units away, unless that watch is stopped first. Coroutines are
 * started and stopped by name, and camera visibility and player distance switch the instructions
 * and nearby props on and off.
 */
using FenteRel.Extentions.EVP5;
using I2.Loc;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2 {
    public partial class CheckPoint : MonoBehaviour {

        /// <summary>
        /// Handlers receive true when a police check begins and false when the officer has walked
        /// back.
        /// </summary>
        public delegate void OnCheckingStart(bool isStart);

        /// <summary>
        /// Event to On check point Triggered
        /// </summary>
        public static event OnCheckingStart onCheckingProcess;

        /// <summary>
        /// Trigger the OnCheckingStart Event
        /// </summary>
        /// <param name="isStart"></param>
        public static void RaiseisOnCheckingStart(bool isStart) {
            // Static, so one subscription hears every checkpoint; the null check skips the call
            // when nobody is subscribed.
            if (onCheckingProcess != null) {
                onCheckingProcess(isStart);
            }
        }

        /// <summary>
        /// Target Car
        /// </summary>
        public VehicleControllerHelper targetCar;

        /// <summary>
        /// The Check Point Police
        /// </summary>
        public CheckPointPolice policePlayer;

        /// <summary>
        /// The Check Point Box Collider
        /// </summary>
        public BoxCollider checkPointCollider;

        /// <summary>
        /// The Check Point Instruction Root
        /// </summary>
        public Transform checkPointInstruction;
        [SerializeField] private GameObject checkPointInstructions;

        /// <summary>
        /// Is the Check Point visible in a camera
        /// </summary>
        public bool isVisibleInCamera;

        private float wantedDistance = 50;
        private System.Collections.Generic.List<GameObject> rigidProps;

        private void Awake() {
            checkPointCollider.center = new Vector3(0.22f, 0, 0);
            checkPointCollider.size = new Vector3(2.3f, 1f, 1f);

            // Props are gathered here because OnEnable, which Unity calls after Awake, toggles
            // them off at once.
            InitProps();
            InitCheckPointPolice();
        }

        private void CheckPointPoliceCarSetting() {

        }

        private void OnDestroy() {
            StopAllCoroutines();
        }

        /// <summary>
        /// Init Check Point Police
        /// </summary>
        public void InitCheckPointPolice() {
            // Spawns the officer from the GameManager prefab, parents it under the first child of
            // this object's first child, and zeroes its local pose.
            policePlayer = Instantiate(GameManager.Instance.checkPointPolice).GetComponent<CheckPointPolice>();
            policePlayer.policeInitialPlayer = transform.GetChild(0).GetChild(0);
            policePlayer.transform.parent = policePlayer.policeInitialPlayer;
            policePlayer.checkPoint = this;
            policePlayer.transform.localPosition = Vector3.zero;
            policePlayer.transform.localEulerAngles = Vector3.zero;
        }

        private System.Collections.IEnumerator CheckPlayerIsInCheckPointAreaForTime(float time) {
            float i = 0.0f;
            float rate = 1.0f / time;
            // Progress grows by deltaTime / time each frame, so with time 3 the loop ends after
            // about three seconds of scaled time; it freezes while timeScale is 0.
            while (i < 1.0) {
                i += rate * Time.deltaTime;
                yield return 0;
            }
            // A car still moving at 3 or faster is checked again after another three seconds.
            if (targetCar.VehicleSpeed < 3) {
                targetCar.CanControll = false;
                policePlayer.MovePoliceToTarget(targetCar.transform);
            } else if (targetCar != null) {
                StartCoroutine("CheckPlayerIsInCheckPointAreaForTime", 3);
            }
        }

        private void OnTriggerEnter(Collider c) {
            if (c.CompareTag("Player")) {
                if (c.transform.root != null) {
                    // The car comes from GameManager.playerCar, not from the entering collider.
                    targetCar = GameManager.Instance.playerCar.GetComponent<VehicleControllerHelper>();
                    if (targetCar != null && targetCar.CanControll) {
                        // The dot product of the two forward vectors is negative when the car
                        // faces more than 90 degrees away from the checkpoint's forward, which
                        // counts as the wrong direction.
                        float carDirection = Vector3.Dot(transform.forward, targetCar.transform.forward);
                        if (carDirection < 0)
                            FinePopup();
                        else {
                            StartCoroutine("CheckPlayerIsInCheckPointAreaForTime", 3);
                            StopCoroutine("CheckForWantedPlayer");
                        }
                    }
                }
            }
        }

        private void FinePopup() {
            // Pausing time also halts the entry timer until a popup answer restores timeScale.
            Time.timeScale = 0;
            InGameUIManager.Instance.popUpView.ShowView(ConfirmationDialogType.YesNo, 
                LocalizationManager.GetTermTranslation("WRONG_DIRECTION"), LocalizationManager.GetTermTranslation("WRONG_DIRECTION_DESC"), OnFinePaid, OnFineDeclined);
            InGameUIManager.Instance.popUpView.SetViewPurposeInfo(VideoAdPurpose.WRONGSIDE_CHECKPOINT, 100, NoMoneyActionCallBack);

        }
        private void OnFinePaid() {
            Time.timeScale = 1;
            checkPointCollider.enabled = false;
            StopCoroutine("CheckForWantedPlayer");
            StopCoroutine("CheckPlayerIsInCheckPointAreaForTime");
        }
        private void OnFineDeclined() {
            Time.timeScale = 1;
            StopCoroutine("CheckForWantedPlayer");
            StopCoroutine("CheckPlayerIsInCheckPointAreaForTime");

            checkPointCollider.enabled = false;
            // Declining sends police after the player car from this checkpoint's position.
            GameManager.Instance.SetPoliceAI(GameManager.Instance.playerCar.transform, transform);
        }

        private void NoMoneyActionCallBack() {
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"), false, 1.5f, null);
        }
        private void OnTriggerExit(Collider c) {
            if (c.CompareTag("Player")) {
                if (c.transform.root != null) {
                    if (targetCar != null) {
                        targetCar.CanControll = true;
                        // The car is passed as the coroutine's argument, so clearing targetCar
                        // below does not affect the running watch.
                        StartCoroutine("CheckForWantedPlayer", targetCar);
                    }
                    targetCar = null;
                    StopCoroutine("CheckPlayerIsInCheckPointAreaForTime");
                }
            }
        }

        System.Collections.IEnumerator CheckForWantedPlayer(VehicleControllerHelper car)
        {
            if (car == null) yield break;

            float carDis = Vector3.Distance(transform.position, car.transform.position);
            // Polls every frame until the car is at least wantedDistance away; a destroyed car
            // ends the watch without a chase.
            while(carDis < wantedDistance)
            {
                if (car == null) yield break;
                carDis = Vector3.Distance(transform.position, car.transform.position);
                yield return 0;
            }

            checkPointCollider.enabled = false;
            GameManager.Instance.SetPoliceAI(car.transform, transform);
        }

        private void OnBecameVisible() {
            isVisibleInCamera = true;
            checkPointInstructions.SetActive(true);
            ToggleProps(true);
            StopCoroutine("CheckForDistanceForDiActivation");
        }

        private void OnBecameInvisible() {
            isVisibleInCamera = false;

            if(gameObject.activeInHierarchy)
                StartCoroutine("CheckForDistanceForDiActivation");
        }

        private void ActiveCheckPoint(bool active) {
            // While the officer is checking, the instructions are left as they are and only the
            // props are switched.
            if (!policePlayer.isCheckingPlayer)
                checkPointInstructions.SetActive(active);

            ToggleProps(active);
        }

        private float CheckDistance() {
            if (GameManager.Instance != null && GameManager.Instance.player != null) {
              return Vector3.Distance(GameManager.Instance.player.transform.position, transform.position);
            }

            // Returning 250, which is past the 200 limit, makes the deactivation check end at
            // once.
            return 250;
        }

        private System.Collections.IEnumerator CheckForDistanceForDiActivation() {
            // Checks once per second until the player is 200 or more away, then hides instructions
            // and props only if the checkpoint is still out of view.
            while (CheckDistance() < 200) {
                yield return new WaitForSeconds(1);
            }

            if (!isVisibleInCamera)
                ActiveCheckPoint(false);
            else
                ActiveCheckPoint(true);
        }

        private void Update() {

        }

        private void OnEnable() {
            checkPointInstruction.parent.gameObject.SetActive(false);
            checkPointInstructions.SetActive(false);
            ToggleProps(false);
        }

        public void InitProps() {
            rigidProps = new System.Collections.Generic.List<GameObject>();
            // Props are the first four children of this object's great-grandparent; GetChild
            // throws if fewer exist.
            rigidProps.Add(transform.parent.parent.parent.GetChild(0).gameObject);
            rigidProps.Add(transform.parent.parent.parent.GetChild(1).gameObject);
            rigidProps.Add(transform.parent.parent.parent.GetChild(2).gameObject);
            rigidProps.Add(transform.parent.parent.parent.GetChild(3).gameObject);
        }

        public void ToggleProps(bool active) {
            foreach (var item in rigidProps) {
                item.SetActive(active);
            }
        }
    }
}
