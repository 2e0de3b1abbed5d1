/*
 * Drives a car with no player input: each physics step it steers toward a navigation target,
 * pushes away from nearby obstacles, and writes throttle, brake, steer and gear values into the
 * vehicle controller's data bus. A child NavMeshAgent created in Awake supplies the desired
 * heading, and Update keeps it pinned under the front-left wheel line. FixedUpdate runs
 * Navigation, FixedRaycasts, ApplyTorques and Resetting in that order. Steering therefore uses the
 * ray result of the previous step, and a reverse decision made by Resetting reaches the bus only
 * on the next step. Direction 1 means driving forward, and any other value takes the reverse
 * branches.
 */
using UnityEngine;

using com.FenteRel.KingOfSteering2;
using VehiclePhysics;

namespace FenteRel.Extentions.EVP5
{
    public partial class EVPAIController : MonoBehaviour
    {
        /// <summary>
        /// Channel and slot indices into the vehicle controller's data bus. Every value written
        /// through them is an integer, with inputs scaled so that 1.0 becomes 10000.
        /// </summary>
        private const int InputChannel = 0;
        private const int VehicleChannel = 1;
        private const int SteerInputId = 0;
        private const int ThrottleInputId = 1;
        private const int BrakeInputId = 2;
        private const int ManualGearInputId = 5;
        private const int AutomaticGearInputId = 6;
        private const int CurrentGearId = 11;

        public bool ignoreWaypointNow;
        public int _direction;

        /// <summary>
        /// Setting -1 also forces gasInput to -1. Navigation rewrites gasInput at the start of the
        /// next fixed step, before ApplyTorques reads it, so the reverse branch of ApplyTorques
        /// sees the Navigation value.
        /// </summary>
        public int Direction
        {
            set
            {
                this._direction = value;
                if (value == -1)
                {
                    this.gasInput = -1f;
                }
            }
            get
            {
                return this._direction;
            }
        }

        private VehicleControllerHelper carController;

        private VPVehicleController vpCarController;

        private Rigidbody rigid;

        /// <summary>
        /// Signed sum of up to six obstacle-ray terms from FixedRaycasts. Navigation adds it to
        /// steering and clamps the total to -1..1.
        /// </summary>
        private float rayInput;

        private bool raycasting;

        public LayerMask obstacleLayers = -1;

        public int wideRayLength = 20;

        public int tightRayLength = 20;

        public int sideRayLength = 3;

        /// <summary>
        /// Seconds spent nearly stopped. Resetting switches to reverse at 2 and back to forward at
        /// 4.
        /// </summary>
        private float resetTime;

        public bool smoothedSteer = true;

        public float steerInput;

        public float gasInput;

        public float brakeInput;

        private UnityEngine.AI.NavMeshAgent navigator;
        private GameObject navigatorObject;

        public int carTargetIndex;

        /// <summary>
        /// Steer value actually sent when smoothedSteer is on. It persists between steps and eases
        /// toward steerInput.
        /// </summary>
        public float smoothSteerInput;

        public int currentGear;

        void Awake()
        {
            this.carController = GetComponent<VehicleControllerHelper>();
            this.vpCarController = GetComponent<VPVehicleController>();
            this.rigid = GetComponent<Rigidbody>();
            // The agent lives on a child object so it moves with the car, and Navigation reads
            // only its desiredVelocity.
            navigatorObject = new GameObject("Navigator");
            this.navigatorObject.transform.parent = this.transform;
            this.navigatorObject.transform.localPosition = Vector3.zero;
            this.navigatorObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            this.navigatorObject.GetComponent<UnityEngine.AI.NavMeshAgent>().radius = 1f;
            this.navigatorObject.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 1f;
            this.navigatorObject.GetComponent<UnityEngine.AI.NavMeshAgent>().angularSpeed = 1000f;
            this.navigatorObject.GetComponent<UnityEngine.AI.NavMeshAgent>().height = 1f;
            this.navigatorObject.GetComponent<UnityEngine.AI.NavMeshAgent>().avoidancePriority = 50;
            this.navigator = this.navigatorObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        }

        void Update()
        {
            // Resets the agent every frame to x 0 and to the front-left wheel collider's local y
            // and z. This undoes any drift from the agent's own movement, so its path starts from
            // under the car.
            this.navigator.transform.localPosition = new Vector3(0f, this.carController.FLWheelCollider.transform.localPosition.y, this.carController.FLWheelCollider.transform.localPosition.z);
        }

        void FixedUpdate()
        {
            Navigation();
            this.FixedRaycasts();
            this.ApplyTorques();
            this.Resetting();
        }

        private void Navigation()
        {
            // Converts the agent's desired velocity into car-local space and takes its sideways x
            // as a steer value with gain 1.5, clamped. Local x 0.5 gives 0.75, and anything past
            // about 0.67 saturates at 1.
            float navigationSteer = Mathf.Clamp(this.transform.InverseTransformDirection(this.navigator.desiredVelocity).x * 1.5f, -1f, 1f);
            // A new destination is set only while the agent sits on a NavMesh, and is skipped off
            // the mesh.
            if (this.navigator.isOnNavMesh)
            {
                this.navigator.SetDestination(GameManager.Instance.aiTargets[this.carTargetIndex].position);
            }

            if (this.Direction == 1)
            {
                if (!this.ignoreWaypointNow)
                {
                    // Ray avoidance adds to the waypoint heading: nav 0.6 with rays -0.8 gives
                    // -0.2.
                    this.steerInput = Mathf.Clamp(navigationSteer + this.rayInput, -1f, 1f);
                }
                else
                {
                    // When FixedRaycasts saw a strong obstacle signal (magnitude above 0.5), the
                    // waypoint heading is dropped and only the rays steer.
                    this.steerInput = Mathf.Clamp(this.rayInput, -1f, 1f);
                }
            }
            else
            {
                // Both terms change sign in reverse. ignoreWaypointNow is not consulted here, so
                // the waypoint heading always contributes while reversing.
                this.steerInput = Mathf.Clamp(navigationSteer * -1f - this.rayInput, -1f, 1f);
            }

            if (this.carController.VehicleSpeed >= 150f)
            {
                // Above speed 150, braking grows with steering: magnitude 0.5 gives 0.425, and
                // full lock gives 0.85.
                this.brakeInput = Mathf.Lerp(0f, 0.85f, Mathf.Abs(this.steerInput));
            }
            else
            {
                this.brakeInput = 0f;
            }

            // A ray term larger than the waypoint term makes the bracket negative, which the clamp
            // caps at 1. For example, nav 0.2 and rays 0.8 give 1.06, which is sent as 1.
            if (this.carController.VehicleSpeed >= 10f)
            {
                // Gas stays between 0.75 and 1 and only dips slightly for sharp turns, e.g. navigationSteer 1
                // and no rays gives 0.9.
                this.gasInput = Mathf.Clamp(1f - (Mathf.Abs(navigationSteer / 10f) - Mathf.Abs(this.rayInput / 10f)), 0.75f, 1f);
            }
            else
            {
                this.gasInput = 1f;
            }
        }

        private void Resetting()
        {
            // Time is counted only while the car is slow and not moving forward in its own frame
            // (local z velocity under 1). Between speeds 5 and 25 the timer holds rather than
            // resets.
            if (this.carController.VehicleSpeed <= 5f && this.transform.InverseTransformDirection(this.rigid.velocity).z < 1f)
            {
                this.resetTime += Time.deltaTime;
            }

            // From 2 s stuck, Direction is set to -1 on each step, so ApplyTorques on the
            // following steps selects the reverse branch.
            if (this.resetTime >= 2f)
            {
                this.Direction = -1;
            }

            // After 4 s, or once VehicleSpeed reaches 25, the car returns to forward and the count
            // restarts. Reaching 25 while reversing therefore also ends the reverse.
            if (this.resetTime >= 4f || this.carController.VehicleSpeed >= 25f)
            {
                this.Direction = 1;
                this.resetTime = 0f;
            }
        }

        private void FixedRaycasts()
        {
            // The car's forward axis in world space. Each ray rotates it about transform.up, where
            // positive angles point to the car's right in Unity's left-handed frame.
            Vector3 direction = this.transform.TransformDirection(new Vector3(0f, 0f, 1f));
            // The ray origin takes x and z from transform.localPosition and its height from the
            // front-left wheel collider's world position.
            Vector3 origin = new Vector3(this.transform.localPosition.x, this.carController.FLWheelCollider.transform.position.y, this.transform.localPosition.z);
            RaycastHit rayCast;

            bool wideRightRaycasting = false;
            bool wideLeftRaycasting = false;
            bool rightRaycasting = false;
            bool leftRaycasting = false;
            bool sideRightRaycasting = false;
            bool sideLeftRaycasting = false;

            float wideLeftInput = 0f;
            float leftInput = 0f;
            float wideRightInput = 0f;
            float rightInput = 0f;
            float sideLeftInput = 0f;
            float sideRightInput = 0f;

            Debug.DrawRay(origin, Quaternion.AngleAxis(25f, this.transform.up) * direction * this.wideRayLength, Color.white);
            Debug.DrawRay(origin, Quaternion.AngleAxis(-25f, this.transform.up) * direction * this.wideRayLength, Color.white);
            Debug.DrawRay(origin, Quaternion.AngleAxis(7f, this.transform.up) * direction * this.tightRayLength, Color.white);
            Debug.DrawRay(origin, Quaternion.AngleAxis(-7f, this.transform.up) * direction * this.tightRayLength, Color.white);
            Debug.DrawRay(origin, Quaternion.AngleAxis(90f, this.transform.up) * direction * this.sideRayLength, Color.yellow);
            Debug.DrawRay(origin, Quaternion.AngleAxis(-90f, this.transform.up) * direction * this.sideRayLength, Color.yellow);
            // Every ray counts only hits on non-trigger colliders whose root is not this car, so
            // the car's own colliders are skipped. Right-side rays (positive angles) yield
            // negative values and left-side rays positive ones, scaled by how near the hit is. On
            // a wide ray of length 20, a hit at 5 gives Lerp(-0.5, 0, 0.25) = -0.375.
            if (Physics.Raycast(origin, Quaternion.AngleAxis(25f, this.transform.up) * direction, out rayCast, this.wideRayLength, this.obstacleLayers) && !rayCast.collider.isTrigger && rayCast.transform.root != this.transform)
            {
                Debug.DrawRay(origin, Quaternion.AngleAxis(25f, this.transform.up) * direction * this.wideRayLength, Color.red);
                wideLeftInput = Mathf.Lerp(-0.5f, 0f, rayCast.distance / this.wideRayLength);
                wideRightRaycasting = true;
            }
            else
            {
                wideLeftInput = 0f;
                wideRightRaycasting = false;
            }

            if (Physics.Raycast(origin, Quaternion.AngleAxis(-25f, this.transform.up) * direction, out rayCast, this.wideRayLength, this.obstacleLayers) && !rayCast.collider.isTrigger && rayCast.transform.root != this.transform)
            {
                Debug.DrawRay(origin, Quaternion.AngleAxis(-25f, this.transform.up) * direction * this.wideRayLength, Color.red);
                wideRightInput = Mathf.Lerp(0.5f, 0f, rayCast.distance / this.wideRayLength);
                wideLeftRaycasting = true;
            }
            else
            {
                wideRightInput = 0f;
                wideLeftRaycasting = false;
            }

            // The tight 7 degree rays weigh twice as much as the wide ones, up to magnitude 1: a
            // hit at 5 on length 20 gives -0.75.
            if (Physics.Raycast(origin, Quaternion.AngleAxis(7f, this.transform.up) * direction, out rayCast, this.tightRayLength, this.obstacleLayers) && !rayCast.collider.isTrigger && rayCast.transform.root != this.transform)
            {
                Debug.DrawRay(origin, Quaternion.AngleAxis(7f, this.transform.up) * direction * this.tightRayLength, Color.red);
                leftInput = Mathf.Lerp(-1f, 0f, rayCast.distance / this.tightRayLength);
                rightRaycasting = true;
            }
            else
            {
                leftInput = 0f;
                rightRaycasting = false;
            }

            if (Physics.Raycast(origin, Quaternion.AngleAxis(-7f, this.transform.up) * direction, out rayCast, this.tightRayLength, this.obstacleLayers) && !rayCast.collider.isTrigger && rayCast.transform.root != this.transform)
            {
                Debug.DrawRay(origin, Quaternion.AngleAxis(-7f, this.transform.up) * direction * this.tightRayLength, Color.red);
                rightInput = Mathf.Lerp(1f, 0f, rayCast.distance / this.tightRayLength);
                leftRaycasting = true;

            }
            else
            {
                rightInput = 0f;
                leftRaycasting = false;
            }

            // Side rays at 90 degrees are short (default 3) and also reach magnitude 1 at contact.
            if (Physics.Raycast(origin, Quaternion.AngleAxis(90f, this.transform.up) * direction, out rayCast, this.sideRayLength, this.obstacleLayers) && !rayCast.collider.isTrigger && rayCast.transform.root != this.transform)
            {
                Debug.DrawRay(origin, Quaternion.AngleAxis(90f, this.transform.up) * direction * this.sideRayLength, Color.red);
                sideLeftInput = Mathf.Lerp(-1f, 0f, rayCast.distance / this.sideRayLength);
                sideRightRaycasting = true;
            }
            else
            {
                sideLeftInput = 0f;
                sideRightRaycasting = false;
            }

            if (Physics.Raycast(origin, Quaternion.AngleAxis(-90f, this.transform.up) * direction, out rayCast, this.sideRayLength, this.obstacleLayers) && !rayCast.collider.isTrigger && rayCast.transform.root != this.transform)
            {
                Debug.DrawRay(origin, Quaternion.AngleAxis(-90f, this.transform.up) * direction * this.sideRayLength, Color.red);
                sideRightInput = Mathf.Lerp(1f, 0f, rayCast.distance / this.sideRayLength);
                sideLeftRaycasting = true;
            }
            else
            {
                sideRightInput = 0f;
                sideLeftRaycasting = false;
            }

            // The six flags only feed this OR, so which flag a ray sets does not change the
            // result.
            if (wideRightRaycasting || wideLeftRaycasting || leftRaycasting || rightRaycasting || sideRightRaycasting || sideLeftRaycasting)
            {
                this.raycasting = true;
            }
            else
            {
                this.raycasting = false;
            }

            if (this.raycasting)
            {
                // The sum ranges from -2.5 to 2.5, and equal hits on both sides cancel. Navigation
                // clamps the steering afterwards.
                this.rayInput = wideLeftInput + rightInput + leftInput + wideRightInput + sideLeftInput + sideRightInput;
            }
            else
            {
                this.rayInput = 0f;
            }

            // Above 0.5 in magnitude, the obstacle signal overrides the waypoint in Navigation on
            // the next step.
            if (this.raycasting && Mathf.Abs(this.rayInput) > 0.5f)
            {
                this.ignoreWaypointNow = true;
            }
            else
            {
                this.ignoreWaypointNow = false;
            }
            
        }

        private void ApplyTorques()
        {       
            // Forward sends gas as throttle scaled to the bus range, so 0.9 becomes 9000. Reverse
            // zeroes it here and rewrites it below.
            if (this.Direction == 1)
            {
                this.vpCarController.data.Set(InputChannel, ThrottleInputId, (int)(this.gasInput * 10000f));
            }
            else
            {
                this.vpCarController.data.Set(InputChannel, ThrottleInputId, 0);
            }

            if (this.smoothedSteer)
            {
                // Moves a fraction deltaTime*20 of the gap per step. With a 0.02 s step that is 40
                // percent, so a jump from 0 to 1 reads 0.4, then 0.64.
                this.smoothSteerInput = Mathf.Lerp(this.smoothSteerInput, this.steerInput, Time.deltaTime * 20f);
                this.vpCarController.data.Set(InputChannel, SteerInputId, (int)(this.smoothSteerInput * 10000f));
            }
            else
            {
                this.vpCarController.data.Set(InputChannel, SteerInputId, (int)(this.steerInput * 10000f));
            }

            // Reads the gear currently engaged from the vehicle channel. A value of zero or below
            // while driving forward triggers the gear writes below.
            this.currentGear = this.vpCarController.data.Get(VehicleChannel, CurrentGearId);
            if (this.Direction == 1)
            {
                if (this.currentGear <= 0)
                {
                    // When the engaged gear is 0 or below, 1 and 4 are written to the manual and
                    // automatic gear slots.
                    this.vpCarController.data.Set(InputChannel, ManualGearInputId, 1);
                    this.vpCarController.data.Set(InputChannel, AutomaticGearInputId, 4);
                }

                this.vpCarController.data.Set(InputChannel, BrakeInputId, (int)(this.brakeInput * 10000f));
            }
            else
            {
                // Reverse writes -1 and 2 to the gear slots every step, then folds braking into
                // throttle. Gas 0.9 with brake 0.3 sends throttle 9000 and brake 0.
                this.vpCarController.data.Set(InputChannel, ManualGearInputId, -1);
                this.vpCarController.data.Set(InputChannel, AutomaticGearInputId, 2);
                this.gasInput = Mathf.Abs(Mathf.Max(Mathf.Abs(gasInput), this.brakeInput));
                this.brakeInput = 0f;
                this.vpCarController.data.Set(InputChannel, BrakeInputId, (int)(this.brakeInput * 10000f));
                this.vpCarController.data.Set(InputChannel, ThrottleInputId, (int)(Mathf.Abs(this.gasInput) * 10000f));
            }
        }
    }
}
