/*
 * Moves a networked character body from streamed data. SetStreamData stores a target position and
 * rotation, and in free roam each physics step eases the Rigidbody toward it. SetDrivingMode
 * parents the body to the car's seat or to a hangout slot and turns off its collider. Initialize
 * must be called with the owning NetworkCharacter before FixedUpdate runs, because the control
 * type and the car are read through it.
 */
using UnityEngine;



using com.FenteRel.KingOfSteering2;

using TorveVel.Templates.CarConfigurations;

using Photon.Pun;

using Photon.Realtime;

using UnityEngine.UI;



public partial class NetworkCharacterClient : MonoBehaviourPunCallbacks

{



    //player dependancies

    private  Rigidbody thisBody;

    public    NetworkIKHandler ikHandler;



    Vector3 correctPosition;
    Quaternion correctRotation = Quaternion.identity;

    float updateTime = 0;

    private NetworkCharacter playerView;



    /// <summary>
    /// These properties read through playerView on every access, so they fail until Initialize has
    /// run.
    /// </summary>
    CarPropertyAssigner contactedCarProperties { get { return playerView.GetPlayerCar(); } }

    PlayerControlType playerControlType { get { return playerView.GetPlayerControllType(); } }



    private bool isInHangOutMode { get { return playerView.isInHangoutMode; } } 

    /// <summary>
    /// Starts kinematic with the collider on, so the body is moved only by the calls below and not
    /// by physics forces.
    /// </summary>
    private void Awake()

    {

        thisBody = GetComponent<Rigidbody>();

        thisBody.isKinematic = true;

        GetComponent<CapsuleCollider>().enabled = true;

    }



    void FixedUpdate()

    {

     

            if (playerControlType == PlayerControlType.FreeRoam) ControlGroundMovement();

            else ControlInCarMovement();

    }



    public void Initialize(NetworkCharacter networkCharacter)

    { 
        playerView = networkCharacter;
    }

    void ControlGroundMovement()

    {
        // Each step closes a fixed share of the remaining gap: with a 0.02 s fixed step, t is
        // 0.08, so 8% of the distance is covered per step.
        thisBody.MovePosition(
              Vector3.Lerp(transform.position, this.correctPosition, Time.deltaTime * 4));
        thisBody.MoveRotation(
               Quaternion.Lerp(transform.rotation, this.correctRotation, Time.deltaTime * 4));

    }

    void ControlInCarMovement()

    {



    }

    public void SetFreeRoamMode()
    {
        transform.SetParent(null);

    }

    public void SetDrivingMode(bool hangOutMode )
    {

        if (contactedCarProperties != null)

        {

            if (!hangOutMode)
                transform.SetParent(contactedCarProperties.seatHipPositioner);

            else
            {

                // When no free slot is returned, the first slot is shared, so hangoutSlots must
                // hold at least one entry.
                HangoutPlayer point = contactedCarProperties.GetNextHangOutPlace();

                if (point == null)

                    point = contactedCarProperties.hangoutSlots[0];
                transform.SetParent(point.hipPositioner);

            }

        }


        // Runs even when there is no car, in which case the body keeps its old parent and is moved
        // one unit below it.
        transform.localPosition = Vector3.down;

        transform.localRotation = Quaternion.identity;




        //in car mode

        thisBody.isKinematic = true;



        // The collider stays off while seated so it does not collide with the car it is parented
        // to.
        GetComponent<CapsuleCollider>().enabled = false;



    }



    /// <summary>
    /// Only stores the target; ControlGroundMovement eases toward it on later physics steps.
    /// </summary>
    public void SetStreamData(Vector3 pos, Quaternion rot)

    {

        correctPosition = pos;

        correctRotation = rot;

        updateTime = Time.time;

    }





} 
