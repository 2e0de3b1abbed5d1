/*
 * Keeps a networked car in step across Photon PUN clients. On the owning client,
 * OnPhotonSerializeView writes a leading stream-level byte, then an optional input block and an
 * optional transform-and-velocity block. GetCarStreamLevel picks the level from the rigidbody's
 * speed and isPlayerInCar, which the PlayerControlNetwork.togglePlayerControl event keeps current.
 * On remote copies, the reader decodes those blocks into fields, and FixedUpdate eases the
 * transform toward an extrapolated pose and writes the decoded inputs into the vehicle's input
 * channel. The read order must match the write order exactly, or every later value in the packet
 * is misread.
 */
using UnityEngine;
using Photon.Pun;
using com.FenteRel.KingOfSteering2;
using VehiclePhysics;
using VehiclePhysics.UnitySDK;

namespace FenteRel
{
    /// <summary>
    /// PUN syncs vehicle transform, velocity and user input.
    /// </summary>

    public partial class PhotonCarTransformSync : MonoBehaviourPunCallbacks, IPunObservable
    {
        /// <summary>
        /// FixedUpdate applies remote state only when this is assigned and not owned locally; if it
        /// is null, nothing is applied.
        /// </summary>
        public PhotonView PhotonView;
        
        #region Observer Optimization
        /// <summary>
        /// On the writer this is recomputed at each serialization. On the reader it holds the level
        /// of the last packet, which FixedUpdate uses to decide whether to interpolate.
        /// </summary>
        public CarStreamLevel CarStreamLevel;
        #endregion

        /// <summary>
        /// Compact wire encoding: steerInput is 0, 1 or 2 for negative, zero or positive steering.
        /// Key, autogear and manual gear carry the channel value plus one, so -1..1 fits in a byte
        /// as 0..2.
        /// </summary>
        [Header("User Input")] 
        public byte steerInput;
        public bool throttleInput;
        public bool brakeInput;
        public bool handbrakeInput;
        public bool clutchInput;
        public byte keyInput;
        public byte autogearInput;
        public byte manualGearInput;
        /// <summary>
        /// Starts true and becomes false whenever the toggle event reports any control other than
        /// Driving.
        /// </summary>
        public bool isPlayerInCar = true;
        
        /// <summary>
        /// Floats are sent as ints scaled by this factor, and the int cast truncates toward zero.
        /// For example, x = 12.3456 is sent as 12345 and decoded as 12.345.
        /// </summary>
        private float floatPrecisionToSend = 1000; // in other words, how many decimal to send
        private Rigidbody rb;

        private Quaternion correctPlayerRot; //We lerp towards this
        /// <summary>
        /// Nothing resets this, so after the first transform packet FixedUpdate keeps interpolating
        /// even when later levels are Input or None.
        /// </summary>
        private bool hasReceivedTransform; // True once any packet carried a transform block
        private Vector3 correctPlayerPos;
        /// <summary>
        /// Used both to extrapolate position and as the rigidbody velocity. It is zeroed when a
        /// packet at level Input or None arrives.
        /// </summary>
        private Vector3 currentVelocity;
        /// <summary>
        /// Time.time of the last received packet, whatever its level; FixedUpdate measures
        /// extrapolation time from it.
        /// </summary>
        private float updateTime;

        private VehicleBase m_Vehicle; // Holds car component for VPP vehicles
        /// <summary>
        /// The first access searches this object and its parents for the vehicle. The search runs
        /// again if the cached reference is unassigned or destroyed.
        /// </summary>
        public VehicleBase Vehicle
        {
            get
            {
                if (!m_Vehicle)
                {
                    m_Vehicle = GetComponentInParent<VehicleBase>();
                }
                return m_Vehicle;
            }
            set { m_Vehicle = value; }
        }

        /// <summary>
        /// Cached for GetCarStreamLevel, the write path and FixedUpdate, so a Rigidbody must sit on
        /// this same GameObject.
        /// </summary>
        private void Awake()
        {
            rb = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Paired with the unsubscribe in OnDisable, so a disabled component stops tracking whether
        /// the player is in the car.
        /// </summary>
        private void OnEnable()
        {
            PlayerControlNetwork.togglePlayerControl += PlayerControlNetworkOnTogglePlayerControl;
        }
        

        private void OnDisable()
        {
            PlayerControlNetwork.togglePlayerControl -= PlayerControlNetworkOnTogglePlayerControl;
        }
        
     
        private void PlayerControlNetworkOnTogglePlayerControl(PlayerControlType control)
        {
            isPlayerInCar = control == PlayerControlType.Driving ;
        }

        /// <summary>
        /// These PhotonNetwork rates are global, so every instance sets them for all views: about 5
        /// packets per second, 0.2 s apart.
        /// </summary>
        void Start()
        {
            PhotonNetwork.SendRate = 5;
            PhotonNetwork.SerializationRate = 5;
        }
        /// <summary>
        /// Decoded steering target on the channel's scale: a byte of 0, 1 or 2 becomes -10000, 0 or
        /// 10000.
        /// </summary>
        private int steerInput1 = 0;

        public void FixedUpdate ()
        {
            
            // Runs only on remote copies; the owner's own physics drives its car.
            if (PhotonView != null && !PhotonView.IsMine)
            {

                //Update remote player
                if (
                    CarStreamLevel == CarStreamLevel.TransformPos || 
                    CarStreamLevel == CarStreamLevel.All ||
                    hasReceivedTransform
                )
                {
                    //interpolate towards the position.
                    Vector3 newPosition = this.correctPlayerPos + this.currentVelocity * (Time.time - this.updateTime);
            
                    // Extrapolated target = last position + velocity × seconds since the packet.
                    // For example, with (0,0,0), a velocity of (10,0,0) and 0.1 s elapsed, the
                    // target is (1,0,0). In FixedUpdate Time.deltaTime is the fixed step, so at
                    // 0.02 each step closes 6% of the gap.
                    this.transform.position =
                        Vector3.Lerp(this.transform.position, newPosition, Time.deltaTime * 3);
                    this.transform.rotation =
                        Quaternion.Lerp(this.transform.rotation, this.correctPlayerRot, Time.deltaTime * 3f);
                }
                
                // Every received value is written into the int array returned for the input
                // channel, each at Channel.Input * 10 plus its InputData slot.
                int[] inputs = Vehicle.data.Get(Channel.Input);

                // Assign the received inputs to vehicle
                // Steering
                steerInput1 = (steerInput - 1) * 10000;
                // 2 bytes (value = one int x 10K from -1.0 to 1.0)
                inputs[Channel.Input * 10 + InputData.Steering] = (int)Mathf.Lerp(inputs[Channel.Input * 10 + InputData.Steering], steerInput1, Time.deltaTime * 2f);

                // Throttle
                // 1 byte (boolean value: 0 or 1)
                inputs[Channel.Input * 10 + InputData.Throttle] = (int)Mathf.Lerp(inputs[Channel.Input * 10 + InputData.Throttle], throttleInput ? 10000 : 0, Time.deltaTime * 2f);

                // Brake
                // 1 byte (boolean value: 0 or 1)
                inputs[Channel.Input * 10 + InputData.Brake] = (int)Mathf.Lerp(inputs[Channel.Input * 10 + InputData.Brake], brakeInput ? 10000 : 0, Time.deltaTime * 2f);

                // Handbrake
                // 1 byte (boolean value: 0 or 1)
                inputs[Channel.Input * 10 + InputData.Handbrake] = (int)Mathf.Lerp(inputs[Channel.Input * 10 + InputData.Handbrake], handbrakeInput ? 10000 : 0, Time.deltaTime * 2f);


                // Clutch
                // 1 byte (boolean value: 0 or 1)
                inputs[Channel.Input * 10 + InputData.Clutch] = (int)Mathf.Lerp(inputs[Channel.Input * 10 + InputData.Clutch], clutchInput ? 10000 : 0, Time.deltaTime * 2f);

                
                // Key
                // 1 byte (0 or 1)
                inputs[Channel.Input * 10 + InputData.Key] = keyInput - 1;
                

                // AutoGear
                // 1 byte (0 or 1)
                inputs[Channel.Input * 10 + InputData.AutoGear] = autogearInput - 1;
                

                // ManualGear
                // 1 byte (-1, 0, 1)
                inputs[Channel.Input * 10 + InputData.ManualGear] =  manualGearInput - 1;


                // Set on every fixed step whether or not a transform block arrived. After an Input
                // or None packet this is zero, which holds the car still.
                rb.velocity = currentVelocity;
            }
        }

        /// <summary>
        /// Packet layout: one level byte, then eight input values for Input or All, then ten scaled
        /// ints (position, rotation xyzw, velocity) for TransformPos or All.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                CarStreamLevel = GetCarStreamLevel();
                stream.SendNext((byte)CarStreamLevel);

                if (CarStreamLevel == CarStreamLevel.Input || CarStreamLevel == CarStreamLevel.All)
                {
                    // Refreshes the input fields from the vehicle just before they are written.
                    UpdateUserInputForStream();
                    stream.SendNext(steerInput);
                    stream.SendNext(throttleInput);
                    stream.SendNext(brakeInput);
                    stream.SendNext(handbrakeInput);
                    stream.SendNext(clutchInput);
                    stream.SendNext(keyInput);
                    stream.SendNext(autogearInput);
                    stream.SendNext(manualGearInput);
                }

                // Input and None carry no transform block, so only TransformPos and All reach the
                // ten ints below.
                if (CarStreamLevel == CarStreamLevel.Input || CarStreamLevel == CarStreamLevel.None)
                {
                    return;
                }
                
                
                //transform and velocity sync
                stream.SendNext((int)(transform.position.x * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.y * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.z * floatPrecisionToSend));

                // Quaternion components lie in -1..1, so each is sent as -1000..1000.
                stream.SendNext((int)(transform.rotation.x * floatPrecisionToSend));
                stream.SendNext((int)(transform.rotation.y * floatPrecisionToSend));
                stream.SendNext((int)(transform.rotation.z * floatPrecisionToSend));
                stream.SendNext((int)(transform.rotation.w * floatPrecisionToSend));

                stream.SendNext((int)(rb.velocity.x * floatPrecisionToSend));
                stream.SendNext((int)(rb.velocity.y * floatPrecisionToSend));
                stream.SendNext((int)(rb.velocity.z * floatPrecisionToSend));
            }
            else
            {
                //input 
                
                //reset data
                CarStreamLevel = (CarStreamLevel) (byte) stream.ReceiveNext();
                // Runs before reading so that fields this packet does not carry fall back to
                // neutral values instead of keeping stale ones.
                SetDefaultStreamData();
                
                if (CarStreamLevel == CarStreamLevel.Input || CarStreamLevel == CarStreamLevel.All)
                {
                    //VEHICLE INPUT
                    steerInput = (byte) stream.ReceiveNext();
                    throttleInput = (bool) stream.ReceiveNext();
                    brakeInput = (bool) stream.ReceiveNext();
                    handbrakeInput = (bool) stream.ReceiveNext();
                    clutchInput = (bool) stream.ReceiveNext();

                    keyInput = (byte) stream.ReceiveNext();
                    autogearInput = (byte) stream.ReceiveNext();
                    manualGearInput = (byte) stream.ReceiveNext();
                }
                // The ten ints must be read in the order they were written: position, then
                // rotation x, y, z, w, then velocity.
                if (CarStreamLevel == CarStreamLevel.TransformPos || CarStreamLevel == CarStreamLevel.All)
                {
                    //transform and velocity sync
                    correctPlayerPos.x = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    correctPlayerPos.y = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    correctPlayerPos.z = (int) stream.ReceiveNext() / floatPrecisionToSend;

                    correctPlayerRot.x = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    correctPlayerRot.y = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    correctPlayerRot.z = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    correctPlayerRot.w = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    
                    currentVelocity.x = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    currentVelocity.y = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    currentVelocity.z = (int) stream.ReceiveNext() / floatPrecisionToSend;
                    hasReceivedTransform = true;
                }
                
                // Reset on every packet, so extrapolation restarts from the stored position even
                // when no new transform arrived.
                this.updateTime = Time.time;
            }
        }
        
        
        
        
        #region SyncUtils

        /// <summary>
        /// The threshold 0.001 on the squared speed means about 0.032 m/s. Moving with the player
        /// in the car gives All; moving without the player gives TransformPos; stationary with the
        /// player gives Input; otherwise None.
        /// </summary>
        private CarStreamLevel GetCarStreamLevel()
        {
            if (rb.velocity.sqrMagnitude > 0.001f && isPlayerInCar)
            {
                return CarStreamLevel.All;
            }
            else if (rb.velocity.sqrMagnitude > 0.001f)
            {
                return CarStreamLevel.TransformPos;
            }
            else if (isPlayerInCar)
            {
                return CarStreamLevel.Input;
            }
            else
            {
                return CarStreamLevel.None;
            }
        }

        //Sets Data to default assuming that we will not receive new update from stream
        private void SetDefaultStreamData()
        {
            // Input and None carry no velocity, so it is zeroed and a stopped car stays still on
            // the remote side.
            if (CarStreamLevel == CarStreamLevel.Input || CarStreamLevel == CarStreamLevel.None)
            {
                currentVelocity = Vector3.zero;
            }

            // Input and All overwrite every input field right after this call, so defaults are
            // needed only for TransformPos and None.
            if (CarStreamLevel == CarStreamLevel.Input || CarStreamLevel == CarStreamLevel.All)
            {
                return;
            }
            
            // Neutral encodings: steer 1 decodes to 0, and key, autogear and manual gear 1 decode
            // to 0.
            steerInput = 1;
            throttleInput = false;
            brakeInput = false;
            handbrakeInput = false; 
            clutchInput = false;
            keyInput = 1;
            autogearInput = 1;
            manualGearInput = 1;
        }

        private void UpdateUserInputForStream()
        {
            // Reads the local vehicle's input channel and encodes each value for the wire.
            int[] inputs = Vehicle.data.Get(Channel.Input);
            
            // Assign the received inputs to vehicle
            // Steering
            // 2 bytes (value = one int x 10K from -1.0 to 1.0)
            int steer = inputs[Channel.Input * 10 + InputData.Steering];
            // Steering is reduced to its sign. A partial steer such as 3500 is sent as 2, which
            // the receiver eases toward a full 10000.
            if (steer == 0)
            {
                steerInput = 1;
            }
            else
            {
               steerInput = (byte) (steer < 0 ?  0 : 2);
            }
        
            // Throttle
            // 1 byte (boolean value: 0 or 1)
            throttleInput = inputs[Channel.Input * 10 + InputData.Throttle]>0;

            // Brake
            // 1 byte (boolean value: 0 or 1)
            brakeInput = inputs[Channel.Input * 10 + InputData.Brake] > 0;

            // Handbrake
            // 1 byte (boolean value: 0 or 1)
            handbrakeInput = inputs[Channel.Input * 10 + InputData.Handbrake] > 0;


            // Clutch
            // 1 byte (boolean value: 0 or 1)
            clutchInput = inputs[Channel.Input * 10 + InputData.Clutch] > 0;

            // Key
            // 1 byte (0 or 1)
            keyInput = (byte) (inputs[Channel.Input * 10 + InputData.Key] + 1);

            // AutoGear
            // 1 byte (0 or 1)
            autogearInput = (byte) (inputs[Channel.Input * 10 + InputData.AutoGear] + 1);
            // ManualGear
            // 1 byte (-1, 0, 1)
            manualGearInput = (byte) (inputs[Channel.Input * 10 + InputData.ManualGear] + 1);

        }


        #endregion
    }
}
