/*
 * Checks each car's body colliders one region at a time with raycasts, starting from Start as a
 * single coroutine. For every index it activates the car, turns on only one region's mesh
 * collider, waits a frame, and casts a 200-unit ray from the matching point along that point's
 * forward axis. A ray that hits nothing prints a label such as "FalseTOP" followed by the car's
 * name. All lists are read by the same index, so each one must hold at least BodyList.Count
 * entries.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CheckRayCastScript : MonoBehaviour
{
    public List<GameObject> CarList = new List<GameObject>();
    public List<Transform> BodyList = new List<Transform>();
    public List<Transform> RightBody = new List<Transform>();
    public List<Transform> LeftBody = new List<Transform>();
    public List<Transform> TopBody = new List<Transform>();
    public List<Transform> LeftPoint = new List<Transform>();
    public List<Transform> RightPoint = new List<Transform>();
    public List<Transform> TopPoint = new List<Transform>();
    public List<Transform> HoodPoint = new List<Transform>();
    public List<Transform> BackPoint = new List<Transform>();
    public List<MeshCollider> RightBodyColliedrs = new List<MeshCollider>();
    public List<MeshCollider> LeftBodyColliders = new List<MeshCollider>();
    public List<MeshCollider> TopBodyColliders = new List<MeshCollider>();

    private void Start()
    {
        StartCoroutine(CheckColliers());
    }
    IEnumerator CheckColliers()
    {
        // BodyList only sets the loop bound; the other lists are indexed with i, so a shorter list
        // throws partway through the run.
        for (int i = 0; i < BodyList.Count; i++)
        {
            CarList[i].SetActive(true);
            yield return null;

            // All three regions go off first, so each group of casts below runs with just one
            // region of this car switched on.
            RightBodyColliedrs[i].enabled = false;
            LeftBodyColliders[i].enabled = false;

            TopBodyColliders[i].enabled = false;

            TopBodyColliders[i].enabled = true;
            yield return null;

            // The hit result is not read; only a miss has an effect, and it prints.
            if (Physics.Raycast(TopPoint[i].position, TopPoint[i].forward, out RaycastHit hit, 200))
            {

            }
            else
            {
                print("FalseTOP" + CarList[i].name);
            }
            yield return null;
            if (Physics.Raycast(HoodPoint[i].position, HoodPoint[i].forward, out RaycastHit hits, 200))
            {


            }
            else
            {
                print("FalseHood" + CarList[i].name);
            }
            yield return null;
            // Top, hood and back rays are all cast while only the top collider is on.
            if (Physics.Raycast(BackPoint[i].position, BackPoint[i].forward, out RaycastHit hitss, 200))
            {

            }
            else
            {
                print("FalseBack" + CarList[i].name);
            }

            TopBodyColliders[i].enabled = false;

            LeftBodyColliders[i].enabled = true;
            yield return null;


            if (Physics.Raycast(LeftPoint[i].position, LeftPoint[i].forward, out RaycastHit hitLeft, 200))
            {


            }
            else
            {
                print("FalseLeft" + CarList[i].name);
            }

            LeftBodyColliders[i].enabled = false;

            RightBodyColliedrs[i].enabled = true;
            yield return null;


            if (Physics.Raycast(RightPoint[i].position, RightPoint[i].forward, out RaycastHit hitRight, 200))
            {

            }
            else
            {
                print("FalseRight" + CarList[i].name);
            }

            // Each car is left with every collider off and inactive, followed by a half-second
            // pause before the next index.
            RightBodyColliedrs[i].enabled = false;

            CarList[i].SetActive(false);

            yield return new WaitForSeconds(.5f);
        }
    }



}
