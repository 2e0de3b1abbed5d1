/*
 * Describes one hangout slot on a car: the transform of the player using it, the animator trigger
 * and state value to play there, and the hip, hand and foot transforms the player is placed and
 * posed against. MaintainConnectedObjectState switches the slot's attached objects when the slot
 * is taken or released.
 */
using System;


using System.Collections.Generic;



using UnityEngine;





[System.Serializable]

public class HangoutPlayer

{

    public Transform playerTransform;

    public string animationTrigger;

    public int hangoutModeStatePresenter;

    public List<HangoutPlayerStateKeeper> carObjectStateKeeper;

    public Transform hipPositioner;

    public Transform leftHandPositioner;

    public Transform rightHandPositioner;

    public Transform leftFeetPositioner;

    public Transform rightFeetPositioner;
    public Vector3 positionDisplace;





    public HangoutPlayer()

    {

        playerTransform = null;

    }


    /// <summary>
    /// With isRevoke true, it clears the seated player and runs each keeper's reverse step;
    /// otherwise it runs each keeper's apply step.
    /// </summary>
    public void MaintainConnectedObjectState(bool isRevoke)
    {

        if (isRevoke)
        {
            playerTransform = null;

            for (int i = 0; i < carObjectStateKeeper.Count; i++)
            {
                carObjectStateKeeper[i].ReverseStateConfig();

            }
        }
        else
        {


            for (int i = 0; i < carObjectStateKeeper.Count; i++)
            {

                carObjectStateKeeper[i].ApplyStateConfig();

            }

        }

    } 




}
