/*
 * One entry in the rim list. It instantiates the rim prefab for its index under spawnerParent,
 * moves the prefab and all its children to the "UI" layer, and spins it through the rotator. Each
 * frame the spin eases toward the selected or the idle angular velocity, so selecting an item
 * speeds its rim up and deselecting slows it to a stop. A click through OnSelectRim marks the item
 * selected and passes its index to the callback the panel supplied.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.UI;

using TorveVel.Templates.CarConfigurations;

public partial class UIRimItem : MonoBehaviour
{
    public float dampAngularVelocity;
    public Vector3 selectedMaxAngularVelocity, idleMaxAngularVelocity;

    public RotateLocal rotator;
    public RectTransform spawnerParent;

    public LayerMask rimLayer;

    private bool isSelected;

    private Tyre associateTyre;

    private System.Action<int> selectAction;

    private int tyreIndex;

    public UIRimItem()
    {
        selectedMaxAngularVelocity = new Vector3(0, 0, 5);
        idleMaxAngularVelocity = new Vector3(0, 0, 0);

        dampAngularVelocity = 5;
    }

    // Update is called once per frame
    void Update()
    {
        if (isSelected)
        {
            // Lerp by deltaTime times the damping closes a fixed share of the gap each frame: with
            // damping 5 at 60 fps, about 8%.
            rotator.angularVelocity = Vector3.Lerp(rotator.angularVelocity, selectedMaxAngularVelocity, Time.deltaTime * dampAngularVelocity);
        }
        else
        {
            rotator.angularVelocity = Vector3.Lerp(rotator.angularVelocity, idleMaxAngularVelocity, Time.deltaTime * dampAngularVelocity);

        }
    }

    public void OnSelectRim()
    {
        SetSelected(true);
        // SpawnTyre has to run first, because it sets this callback.
        selectAction(tyreIndex);
    }

    public void SetSelected(bool isSel = false)
    {
        isSelected = isSel;
    }

    public void SpawnTyre(int tyreIndex, System.Action<int> onSelectAxn)
    {
        selectAction = onSelectAxn;

        this.tyreIndex = tyreIndex;
        // Prefabs are numbered from 1, so index 0 loads "Rim 1".
        GameObject resourceTyre = Resources.Load("CarParts/CarRims/Rim " + (tyreIndex + 1)) as GameObject;
        GameObject spawnedTyre = Instantiate(resourceTyre);

        spawnedTyre.transform.SetParent(spawnerParent);
        spawnedTyre.transform.localScale = Vector3.one;
        spawnedTyre.transform.localPosition = Vector3.zero;
        spawnedTyre.transform.localEulerAngles = Vector3.zero;
        associateTyre = spawnedTyre.GetComponent<Tyre>();

        spawnedTyre.gameObject.layer = LayerMask.NameToLayer("UI");

        Transform[] rimComps =  spawnedTyre.GetComponentsInChildren<Transform>();

        for (int i = 0; i < rimComps.Length; i++)
        {
            rimComps[i].gameObject.layer = LayerMask.NameToLayer("UI");
        }

        // Finds "brake_lock" under the rim's second child and reparents it onto this item instead
        // of the spawned rim.
        spawnedTyre.transform.GetChild(1).Find("brake_lock").SetParent(transform);

    }

   
}
