/*
 * Knocks a set of poles loose when something hits this object hard enough, and puts them back
 * after ten seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.FenteRel.KingOfSteering2;

public class PoleBreaker : MonoBehaviour
{
    public float breakForce;
    public Rigidbody[] allPoles;

    float resetTime = 10;
	void OnCollisionEnter(Collision collision)
	{ 

		// The collision impulse is compared against breakForce, so breakForce is measured in
		// newton-seconds.
		if (collision.impulse.magnitude>breakForce)
        {
            // The first pole's kinematic flag stands for the whole set, so hits while the poles
            // are already down do not start another reset.
            if (allPoles[0].isKinematic)
            {
                for (int i = 0; i < allPoles.Length; i++)
                {
                    allPoles[i].isKinematic = false;
                    // Each pole is launched at 15 units per second along the first contact's
                    // normal.
                    allPoles[i].velocity = collision.contacts[0].normal * 15;
                }
                StartCoroutine(ResetPoles());
            }
        }
	}
    IEnumerator ResetPoles()
    {
        yield return new WaitForSeconds(resetTime);

        for (int i = 0; i < allPoles.Length; i++)
        {
            allPoles[i].isKinematic = true;
            // Poles snap back to their parent's origin, so each must rest at zero local position
            // and rotation when idle.
            allPoles[i].transform.localPosition = Vector3.zero;
            allPoles[i].transform.localRotation = Quaternion.identity;
        }

    }
}
