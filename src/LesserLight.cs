/*
 * Draws a flickering beam from this object toward the player's car. Each frame a ray is cast at
 * the car plus a wandering offset. The LineRenderer spans from here to the first hit, or to the
 * aimed point if nothing is hit, and the projector is turned to face that end. A looping coroutine
 * picks each new offset as a random step from the last one and eases the live offset toward it
 * over 0.1 to 0.3 s, while the beam is shown or hidden at even odds. The car comes from
 * GameManager in local games and from MultiplayerGameManager otherwise, and the lookup is retried
 * every frame until a car is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.FenteRel.KingOfSteering2;
using System.Linq;

public partial class LesserLight : MonoBehaviour
{
    public Transform projector;
    public Projector thisProjector;
    public Transform targetCar;
    public Color lineColor;
    public LineRenderer thisLine;

    private bool disableForWhile;
    private Vector3 randomPointAdd, targetPointAdd, prevPosition;

    private void Awake ()
    {
        thisLine = GetComponent<LineRenderer> ();
        // projector must be assigned before Awake runs. RandomizePoints reads thisProjector, and
        // Start launches it only after Awake.
        thisProjector = projector.GetComponent<Projector> ();
    }

    private void Start ()
    {
        StartCoroutine (RandomizePoints ());

        if(DataManager.Instance.gameType == DataManager.GameTye.Local)
        {
            if(GameManager.Instance.playerCar)
                targetCar = GameManager.Instance.playerCar.transform;
        }
        else
        {
            if(MultiplayerGameManager.Instance.playerCar)
                targetCar = MultiplayerGameManager.Instance.playerCar.transform;
        }
    }

    private void Update ()
    {
        // Until a car exists, the frame only retries the lookup and leaves the line and projector
        // untouched.
        if(!targetCar)
        {
            if(DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                if(GameManager.Instance.playerCar)
                    targetCar = GameManager.Instance.playerCar.transform;
            }
            else
            {
                if(MultiplayerGameManager.Instance.playerCar)
                    targetCar = MultiplayerGameManager.Instance.playerCar.transform;
            }
        }
        else
        {
            Vector3 direction = (targetCar.position - transform.position);
            thisLine.SetPosition (0, transform.position);

            Vector3 point = targetCar.position + targetPointAdd;
            RaycastHit hitBehind;

            // No max distance is given, so the first collider anywhere along the ray ends the
            // beam, possibly the car itself.
            if (Physics.Raycast (transform.position, point - transform.position, out hitBehind))
            {
                thisLine.SetPosition (1, hitBehind.point);
                projector.LookAt (hitBehind.point);    
            }

            else
            {
                thisLine.SetPosition (1, point);
                projector.LookAt (point); 
            }
        }
    }

    private IEnumerator LerpValuesWithingTime (float time, Vector3 from)
    {
        float i = 0.0f;
        // Time is in seconds. For example, 0.2 s gives rate 5, so at 60 fps i grows about 0.083 a
        // frame and reaches 1 in about 12 frames. Vector3.Lerp clamps i, so the last step lands
        // exactly on randomPointAdd.
        float rate = 1 / time;

        while(i < 1.0f)
        {
            i += rate * Time.deltaTime;
            targetPointAdd = Vector3.Lerp (from, randomPointAdd, i);

            yield return 0;
        }
    }

    private IEnumerator RandomizePoints ()
    {
        float waitTime = 0;

        while (true)
        {
            Vector3 from = randomPointAdd;

            // Each axis steps from the last target and is then clamped. For example, a previous x
            // of 1.5 plus a step of 1.2 gives 2.7, which is clamped to 2.
            randomPointAdd.x = Mathf.Clamp (prevPosition.x + UnityEngine.Random.Range (-2.0f, 2.0f), -2, 2);
            randomPointAdd.y = Mathf.Clamp (prevPosition.y + UnityEngine.Random.Range (-1.0f, 1.0f), -1, 1);
            randomPointAdd.z = Mathf.Clamp (prevPosition.z + UnityEngine.Random.Range (-2.0f, 2.0f), -2, 2);

            prevPosition = randomPointAdd;

            waitTime = UnityEngine.Random.Range (0.1f, 0.3f);
            disableForWhile = UnityEngine.Random.Range (0, 2) == 0 ? true : false;

            thisProjector.enabled = !disableForWhile;
            thisLine.enabled = !disableForWhile;

            yield return StartCoroutine (LerpValuesWithingTime (waitTime, from));
        }
    }
}
