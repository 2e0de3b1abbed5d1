/*
 * Editor helpers, run from the context menu, that collect door objects and mirror their targets.
 * GetAllDoorsAndTarget rebuilds six lists from allDoors by child name. Each root gives a
 * "LeftDoor" and a "RightDoor" child, and each of those gives an "InnerTarget" and an
 * "OuterTarget" child, all stored at the root's index. SetRightTargets relies on those lists being
 * filled, and places each right target at its left counterpart's world position mirrored across x
 * = 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
public partial class DemodoorLocationscript : MonoBehaviour
{
    public List<GameObject> allDoors;
    public List<GameObject> leftdoors, rightdoors;
    public List<GameObject> leftinnerTarget, leftouterTarget, rightinnerTarget, rightouterTarget;

    [ContextMenu("GetAllDoorsAndTarget")]
    public void GetAllDoorsAndTarget() {
        leftinnerTarget = new List<GameObject>();
        leftouterTarget = new List<GameObject>();
        rightinnerTarget = new List<GameObject>();
        rightouterTarget = new List<GameObject>();
        leftdoors = new List<GameObject>();
        rightdoors = new List<GameObject>();

        // Transform.Find returns null for a missing child, and reading .gameObject from it throws,
        // so every root needs both door children.
        for (int i = 0; i < allDoors.Count; i++) {
            leftdoors.Add(allDoors[i].transform.Find("LeftDoor").gameObject);
            rightdoors.Add(allDoors[i].transform.Find("RightDoor").gameObject);
 
        }

        for (int j = 0; j < allDoors.Count; j++)
        {
            leftinnerTarget.Add(leftdoors[j].transform.Find("InnerTarget").gameObject);
            leftouterTarget.Add(leftdoors[j].transform.Find("OuterTarget").gameObject);
            rightinnerTarget.Add(rightdoors[j].transform.Find("InnerTarget").gameObject);
            rightouterTarget.Add(rightdoors[j].transform.Find("OuterTarget").gameObject);
        }


    }

    public GameObject FindAll(GameObject findObject, string stringName)
    {
        // Only direct children are searched, and the first name match wins. When nothing matches,
        // it logs "NULL" and returns null.
        for (int i = 0; i < findObject.transform.childCount; i++) {

            if (findObject.transform.GetChild(i).name == stringName) {

                return findObject.transform.GetChild(i).gameObject;
            }
        }
        Debug.Log("NULL");
        return null;
    }
    [ContextMenu("SetRightTargets")]
    public void SetRightTargets()
    {
        Vector3 temInner;
        Vector3 temOuter;

        // The target lists must come from GetAllDoorsAndTarget with at least allDoors.Count
        // entries.
        for (int i = 0; i < allDoors.Count; i++)
        {
            temInner = leftinnerTarget[i].transform.position;
            temOuter = leftouterTarget[i].transform.position;

            // Example: a left target at (1.2, 0.5, 3) puts the right target at (-1.2, 0.5, 3).
            temInner.x = temInner.x * -1;
            temOuter.x = temOuter.x * -1;
        
            rightinnerTarget[i].transform.position = temInner;
            rightouterTarget[i].transform.position = temOuter;
    

            Debug.Log("Done  " + i);

        }
      
    }

  

}
