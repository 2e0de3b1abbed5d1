/*
 * Runs the car selection screen: it builds one scroll-snap page per unlocked car, keeps one item
 * highlighted, and asks the UI manager to load a car when scrolling settles. ShowView fills the
 * list and jumps to the stored selected car. HideView removes the listeners and destroys the
 * items. Page changes only move the highlight and the name label; the end-of-change event loads
 * the car. Each car change hides the stats panel, then one second later refills the speed and
 * power sliders from the loaded car's physics settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;

public partial class CarSelectionView : MonoBehaviour
{
    /// <summary>
    /// Pages are added in the same order as carList entries, so a page index is also a carList
    /// index.
    /// </summary>
    public CustomHorizontalScrollsnap scrollSnap;
    public List<CarListElement> carList;

    public Text carNameText;
    public Slider speedSlider;
    public Text speedDetailValueText;
    public Slider powerSlider;
    public Text powerDetailValueText;
    public Slider accelerationSlider;
    public Text accelerationDetailValueText;
    public Slider performanceSlider;
    public Text performanceDetailValueText;
    [SerializeField] private GameObject carItemObj;
    [SerializeField] private GameObject carConfigView;


    /// <summary>
    /// carList index of the highlighted item; it starts at 0 and is updated by
    /// SetSelectedCarPreview.
    /// </summary>
    private int prevSelectedIndex;
    /// <summary>
    /// carList index of the car last loaded or restored; SetSelectedCarData compares against it so
    /// the same car is not loaded twice.
    /// </summary>
    private int lastSelectedCar;

    private void OnEnable()
    {
        // Refreshes right away for the car already selected, then again on every later change
        // until OnDisable unsubscribes.
        OnCarChanged();
        UIManager.onCarChanged += OnCarChanged;
    }

    private void OnDisable()
    {
        UIManager.onCarChanged -= OnCarChanged;
    }

    void Awake()
    {

    }
    #region ON ENABLE DISABLE FUNCTIONS
    void OnDestroy()
    {
    }


    void OnCarChanged()
    {
        Debug.Log("Car Changed To : " + UIManager.Instance.SelectedCar.name);
        // The stats panel stays hidden until WaitAndShowCarConfigSliders shows and refills it one
        // second later.
        carConfigView.SetActive(false);
        StartCoroutine("WaitAndShowCarConfigSliders");
    }
    #endregion

    #region SET UP
    void SetCarListScrollSnapToSelectedCar()
    {
        // An unknown stored id resolves to 0, so the first listed car is shown instead.
        lastSelectedCar = GetIndexOfCar(DataManager.Instance.CarConfig.SelectedCarId);
        Debug.Log("lastSelectedCar : " + lastSelectedCar);
        scrollSnap.StartingScreen = lastSelectedCar;
        scrollSnap.ChangePage(lastSelectedCar);
        SetSelectedCarPreview(lastSelectedCar);
        Debug.Log("scrollSnap.CurrentPage : " + scrollSnap.CurrentPage);
    }

    /// <summary>
    /// Linear search that returns a carList position, not an id. It returns 0 when no entry matches
    /// or the list is empty.
    /// </summary>
    int GetIndexOfCar(int carId)
    {
        for (int i = 0; i < carList.Count; i++)
        {
            if (carList[i].carId == carId)
                return i;
        }
        return 0;
    }

    void InitCarObjectItems()
    {
        // index counts every config, locked ones included. itemIndex counts only the items added,
        // so it matches each item's carList position. For configs [A, B locked, C], item C gets
        // itemIndex 1 and index 2.
        int index = 0;
        int itemIndex = 0;
        foreach (var carData in DataManager.Instance.CarConfig.Configs)
        {
            if (carData.Value.IsLocked)
            {
                Debug.Log("Locked Car Name : " + carData.Value.Name);
                index++;
                continue;
            }
            GameObject carObj = Instantiate(carItemObj);
            carObj.SetActive(true);
            scrollSnap.AddChild(carObj.gameObject);
            carObj.transform.localScale = Vector3.one;

            CarListElement el = carObj.GetComponent<CarListElement>();
            el.SetConfig(itemIndex, index, carData.Value.Name, OnSelectItem);
            index++;
            itemIndex++;
            carList.Add(el);
        }

        // This runs only after every item exists, so the stored id can be found in carList.
        SetCarListScrollSnapToSelectedCar();
        // Listeners attach one second later, so selection events raised during that second reach
        // no handler here.
        StartCoroutine("WaitAndAddScrollSnapListener");
    }

    void ClearCarElements()
    {
        for (int i = 0; i < carList.Count; i++)
        {
            Destroy(carList[i].gameObject);
        }
        carList.Clear();
        // The out value from RemoveAllChildren is not needed and is discarded.
        scrollSnap.RemoveAllChildren(out _);
    }
    #endregion

    #region 3D VIEW FUNCTIONS
    void SetSelectedCarPreview(int carIndex)
    {
        // An index past the end of the list is ignored. The prevSelectedIndex check avoids
        // deselecting past the end after the list was rebuilt shorter.
        if (carList.Count > carIndex)
        {
            // Decative previous selected item
            if (prevSelectedIndex < carList.Count)
            {
                carList[prevSelectedIndex].DeSelect();
            }
            // Activate current item
            carList[carIndex].Select();

            // assign current index to prevIndex
            prevSelectedIndex = carIndex;
            carNameText.text = carList[carIndex].carName;
        }
    }

    void SetSelectedCarData(int carIndex)
    {
        // The lastSelectedCar check means a scroll that settles back on the current car does not
        // reload it.
        if(carList.Count > carIndex && lastSelectedCar != carIndex)
        {
            lastSelectedCar = carIndex;
            Debug.Log("Load Car : " + carList[carIndex].carId);
            UIManager.Instance.LoadCarAtIndex(carList[carIndex].carId);
        }
    }
    #endregion

    #region CAR PERFORMANCE MESUREMENTS
    float GetSpeed(float maxRPM, float sprocketRatio, float finalDriveRatio, float wheelRadius)
    {
        // Engine rpm divided by the gear product gives wheel revolutions per second. The wheel
        // circumference turns this into metres per second, and 3.6 turns that into km/h. For 6000
        // rpm, ratios 1 and 3, and radius 0.3: 33.3 rev/s × 1.885 m = 62.8 m/s, about 226 km/h.
        return (maxRPM / (sprocketRatio * finalDriveRatio * 60)) * wheelRadius * 2 * Mathf.PI * 3.6f;
    }

    void SetCarPerformanceDetails()
    {
        CarPropertyAssigner carPropertyAssigner = UIManager.Instance.SelectedCar;
        var vpController = UIManager.Instance.SelectedCar.GetComponent<VPVehicleController>();

        // The top gear is the last forward ratio. speed uses the tyre's target radius, and
        // totalSpeed uses the radius of the controller's wheel 0.
        float speed = GetSpeed(vpController.engine.rpmLimiterMax,
        vpController.gearbox.forwardGearRatios[vpController.gearbox.forwardGearRatios.Length - 1],
        vpController.differential.gearRatio, carPropertyAssigner.carTyre.targetWheelRadius);

        float totalSpeed = GetSpeed(vpController.engine.rpmLimiterMax,
        vpController.gearbox.forwardGearRatios[vpController.gearbox.forwardGearRatios.Length - 1],
        vpController.differential.gearRatio, vpController.GetWheelRadius(0));

        VehiclePhysics.Engine.EngineSpecs specs = new VehiclePhysics.Engine.EngineSpecs();

        var engine = new VehiclePhysics.Engine();
        engine.settings = UIManager.Instance.SelectedCar.GetComponent<VPVehicleController>().engine;

        // Copying the controller's engine settings into a new Engine lets the specs, including
        // peak horsepower, be read into specs by ref.
        engine.GetEngineSpecifications(ref specs);


        float power = specs.maxPowerInHp;

        Debug.Log("Top Speed : " + speed);

        // totalSpeed is shown as the current value and speed as the maximum.
        SetSpeedDetails(totalSpeed, speed);
        // Power is passed as both value and total, so its slider is set to 1 and the text reads
        // like "150/150".
        SetPowerDetails(power, power);
    }

    void SetSpeedDetails(float speedValue, float totalValue)
    {
        // The slider takes the ratio and the text truncates both numbers. For example, 180.7 of
        // 200.2 gives 0.9 and "180/200".
        speedSlider.value = speedValue / totalValue;
        speedDetailValueText.text = ((int)speedValue) + "/" + (int)totalValue;
    }
    void SetPowerDetails(float powerValue, float totalValue)
    {
        powerSlider.value = powerValue / totalValue;
        powerDetailValueText.text = ((int)powerValue) + "/" + (int)totalValue;
    }
    void SetAccelerationDetails(float accelerationValue, float totalValue)
    {
        accelerationSlider.value = accelerationValue / totalValue;
        // Unlike the speed and power texts, this one prints the raw float values without
        // truncating them.
        accelerationDetailValueText.text = accelerationValue + "/" + totalValue;
    }

    void SetPerformanceDetails(float performanceValue, float totalValue)
    {
        performanceSlider.value = performanceValue / totalValue;
        performanceDetailValueText.text = performanceValue + "/" + totalValue;
    }
    #endregion

    #region PUBLIC FUNCTIONS
    public void ShowView()
    {
        gameObject.SetActive(true);
        InitCarObjectItems();
    }
    public void HideView()
    {
        // All listeners are removed before the items are destroyed, so no selection event fires
        // while the list is being cleared.
        scrollSnap.OnSelectionChangeEndEvent.RemoveAllListeners();
        scrollSnap.OnSelectionPageChangedEvent.RemoveAllListeners();
        ClearCarElements();
        gameObject.SetActive(false);
    }

    void OnSelectItem(int itemIndex)
    {
        Debug.Log("Load Car : " + itemIndex);
        scrollSnap.ChangePage(itemIndex);
        SetSelectedCarPreview(itemIndex);
    }

    public void OnSelectionPageChangedEvent(int carIndex)
    {
        SetSelectedCarPreview(carIndex);
    }

    public void OnSelectionChangeEndEvent(int carIndex)
    {
        SetSelectedCarData(carIndex);
    }

    public void OnCloseButton()
    {
        HideView();
        UIManager.Instance.mainView.ShowView();
    }

    public void OnCustomisationButton()
    {
        GarageAudioController.Instance.SetCarConfigSnapshot();
        UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
        UIManager.Instance.carModificationView.OpenPanel();
         HideView();
    }
    #endregion

    IEnumerator WaitAndAddScrollSnapListener()
    {
        // Uses scaled time, so the wait lasts longer when the game runs slower.
        yield return new WaitForSeconds(1);
        scrollSnap.OnSelectionChangeEndEvent.AddListener(OnSelectionChangeEndEvent);
        scrollSnap.OnSelectionPageChangedEvent.AddListener(OnSelectionPageChangedEvent);
    }

    IEnumerator WaitAndShowCarConfigSliders()
    {
        yield return new WaitForSeconds(1);
        carConfigView.SetActive(true);
        SetCarPerformanceDetails();
    }
}
