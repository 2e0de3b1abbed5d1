/*
 * Builds and tunes a car's wheels in the scene. It spawns rim prefabs from Resources onto the
 * front and rear axle anchors, pushes track width, tyre width, profile, rim size and suspension
 * values into the Axle objects, and rebakes their wheel meshes. Values arrive through one of
 * several init paths (network props, a gallery config, the shared DataManager car config, or the
 * axles' own inspector values), and afterwards through static UI panel events that are subscribed
 * only while the component is enabled. SetCarRims is the hub: it destroys the spawned tyres,
 * spawns fresh ones, reapplies config data and rebuilds the brake-lock objects. With updateTyre
 * false, every init path disables the component, so Update's suspension smoothing and the panel
 * subscriptions stop.
 */
using FenteRel.Extentions.EVP5;
using TorveVel.Templates.CarConfigurations.UI;
using UnityEngine;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using VehiclePhysics;

namespace TorveVel.Templates.CarConfigurations
{
    /// <summary>
    /// Expects its parent to have children named "Wheel Transforms" and "Wheel Colliders", because
    /// SetBrakeLocks and SetTireRadius find them through transform.parent.
    /// </summary>
    public class TyreAttributes : MonoBehaviour
    {
        /// <summary>
        /// Tyre components spawned by SetRim. It stays null until an init method creates it, so
        /// SetCarRims, SetTyreTextures or SetTyreRimColor called earlier would throw on
        /// tyres.Count.
        /// </summary>
        private List<Tyre> tyres;
        public int defaultTyreId;
        public int defaultRimIndex;
        public Axle frontAxle;
        public Axle rearAxle;
        public List<Axle> extraAxles;
        /// <summary>
        /// Snapshot of the front axle's values, taken by CopyDefaultTyreConfigValues in Initialize;
        /// the reset handler writes it back into DataManager for both axles.
        /// </summary>
        private TyreDefaultValue defaultValue = new TyreDefaultValue();
        /// <summary>
        /// Holds a rim index, not a tyre. SetRim loads "Rim " + (selectedTyre + 1), so index 0 maps
        /// to the asset "Rim 1".
        /// </summary>
        private int selectedTyre;
        /// <summary>
        /// Kept so SetTyreTexturesOnLoad can reapply the same texture after a wheel rebake.
        /// </summary>
        private int selectedTyreTexture;
        private int tyreTexturePackIndex;
        private int tyrePackIndex;
        public float suspensionSmoothDamping;
        /// <summary>
        /// When false, the init paths disable this component and pass true as the second
        /// SetSuspensionDistance argument; it is also forwarded to each Tyre in AttahWheel.
        /// </summary>
        public bool updateTyre = false;
        public float targetWheelRadius = 0.4f;

        /// <summary>
        /// Last radius SetTireRadius applied to the front axle; EnableTireOnly restores the
        /// collider radius from it.
        /// </summary>
        public float frontAxleWheelRedius;
        public float rearAxleWheelRedius;
        /// <summary>
        /// Set by DisableTireOnly and read by OnGetRimDiameter to decide which collider or
        /// colliders get the new radius.
        /// </summary>
        private TargetWheel targetWheels;

        /// <summary>
        /// Static, so listeners need no instance reference; it fires only at the end of the reset
        /// handler, after rims, texture and colour are reapplied.
        /// </summary>
        public static event OnTyreValueResetSuccessfully onTyreValueResetSuccessfully;
        public delegate void OnTyreValueResetSuccessfully();
        private void RaiseOnTyreValueResetSuccessfully()
        {
            if (onTyreValueResetSuccessfully != null)
            {
                onTyreValueResetSuccessfully();
            }
        }

        /// <summary>
        /// The panel events are static, so each += here is paired with a -= in OnDisable. Setting
        /// enabled = false in the init methods runs OnDisable, which also cuts such instances off
        /// from panel events.
        /// </summary>
        private void OnEnable()
        {

            PanelRimList.onSelectRim += PanelRimList_onSelectRim;
            // The suspension handler carries a PanelRimList_ name but is fed by
            // PanelSuspensionConfig.
            PanelSuspensionConfig.onSuspensionValueChanged += PanelRimList_onSuspensionValueChanged;

            PanelTireSettings.onRimSizeChanged += PanelTireSettings_onRimSizeChanged;
            PanelTireSettings.onTireHeightChanged += PanelTireSettings_onTireHeightChanged;
            PanelTireSettings.onTireWidthChanged += PanelTireSettings_onTireWidthChanged;
            PanelTireSettings.onTrackWidthChanged += PanelTireSettings_onTrackWidthChanged;

            PanelTyreList.onSelectTyre += PanelTyreList_onSelectTyre;
            PanelWheelConfig.onResetTyreConfig += PanelWheelConfig_onResetTyreConfig;
        }

        private void OnDisable()
        {

            PanelRimList.onSelectRim -= PanelRimList_onSelectRim;
            PanelSuspensionConfig.onSuspensionValueChanged -= PanelRimList_onSuspensionValueChanged;

            PanelTireSettings.onRimSizeChanged -= PanelTireSettings_onRimSizeChanged;
            PanelTireSettings.onTireHeightChanged -= PanelTireSettings_onTireHeightChanged;
            PanelTireSettings.onTireWidthChanged -= PanelTireSettings_onTireWidthChanged;
            PanelTireSettings.onTrackWidthChanged -= PanelTireSettings_onTrackWidthChanged;

            PanelTyreList.onSelectTyre -= PanelTyreList_onSelectTyre;
            PanelWheelConfig.onResetTyreConfig -= PanelWheelConfig_onResetTyreConfig;
        }

        /// <summary>
        /// Runs only while enabled, so suspension smoothing stops once an init path disables the
        /// component.
        /// </summary>
        private void Update()
        {
            frontAxle.SmoothSuspensionDistance(suspensionSmoothDamping);
            rearAxle.SmoothSuspensionDistance(suspensionSmoothDamping);
        }

        /// <summary>
        /// Example: front range 0.1..0.3 with target 0.2 gives a fraction of 0.5. A rear range of
        /// 0.2..0.4 then lands on 0.3, because each axle lerps within its own range.
        /// </summary>
        public void SetDefaultTyreConfigurations(){
            // The front axle's suspensionTargetValue is turned into a fraction of its range and applied to all axles.
            // Track width comes from the front axle and is applied to both axles.
            PanelRimList_onSuspensionValueChanged(Mathf.InverseLerp(this.frontAxle.suspensionRange.min, this.frontAxle.suspensionRange.max, this.frontAxle.suspensionTargetValue), AxelType.All);
            PanelTireSettings_onTrackWidthChanged(this.frontAxle.wheelAlignment);
        }

        /// <summary>
        /// Rims are spawned first so the later width, profile and rim-size calls rebake the new
        /// tyres. SetCarRims already applies DataManager values through SetWheelConfigData, and the
        /// props values that follow overwrite them.
        /// </summary>
        public void InitializeNetworkConfig(NetworkCarConfig props)
        {

            tyres = new List<Tyre>();
            tyrePackIndex = 0;
            selectedTyre = props.rId;
            selectedTyreTexture = props.tId;

            SetCarRims(selectedTyre);
            PanelTireSettings_onTrackWidthChanged(props.TW);
            PanelTireSettings_onTireWidthChanged(props.WW);
            PanelTireSettings_onTireHeightChanged(props.WH);
            PanelTireSettings_onRimSizeChanged(props.RS);

            // Suspension is set per axle from props after the geometry; !updateTyre is passed as
            // the second argument, as in the other init paths.
            frontAxle.SetSuspensionDistance(props.FAS, !updateTyre);
            rearAxle.SetSuspensionDistance(props.RAS, !updateTyre);

            if (!updateTyre)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// Same sequence as InitializeNetworkConfig, but the geometry comes only from the
        /// front-axle block, while suspension is read from each axle's own block.
        /// </summary>
        public void InitializeGalleryCarConfig(CarConfig props)
        {
            tyres = new List<Tyre>();
            tyrePackIndex = 0;
            selectedTyre = props.WheelConfig.R_Id;
            selectedTyreTexture = props.WheelConfig.T_Id;

            SetCarRims(selectedTyre);
            PanelTireSettings_onTrackWidthChanged(props.WheelConfig.F_Axle.Tr_Width);
            PanelTireSettings_onTireWidthChanged(props.WheelConfig.F_Axle.TWidth);
            PanelTireSettings_onTireHeightChanged(props.WheelConfig.F_Axle.T_Height);
            PanelTireSettings_onRimSizeChanged(props.WheelConfig.F_Axle.R_Size);

            frontAxle.SetSuspensionDistance(props.WheelConfig.F_Axle.S_Dist, !updateTyre);
            rearAxle.SetSuspensionDistance(props.WheelConfig.R_Axle.S_Dist, !updateTyre);

            if (!updateTyre)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// SetRim hands each axle's colliders to the spawned Tyre, so these fields need to be set
        /// before SetCarRims runs.
        /// </summary>
        public void InitWheelColliders(VehicleControllerHelper vpHelper)
        {
            frontAxle.leftWheelCollider = vpHelper.FLWheelCollider;
            frontAxle.rightWheelCollider = vpHelper.FRWheelCollider;

            rearAxle.leftWheelCollider = vpHelper.RLWheelCollider;
            rearAxle.rightWheelCollider = vpHelper.RRWheelCollider;
        }

        public void Initialize()
        {
            // Taken before SetCarRims pushes DataManager values into the axles, so the snapshot
            // holds the axles' inspector values.
            CopyDefaultTyreConfigValues();
            tyres = new List<Tyre>();
            tyrePackIndex = 0;
            selectedTyre = DataManager.Instance.CarConfig.RimId;
            selectedTyreTexture = DataManager.Instance.CarConfig.TyreId;

            SetCarRims(selectedTyre);
            if (!updateTyre)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// Uses defaultRimIndex and the axles' inspector values through SetWheelConfigDefaultData
        /// instead of DataManager. Track width is not reapplied on this path.
        /// </summary>
        public void InitializeRandomRims()
        {
            tyres = new List<Tyre>();
            tyrePackIndex = 0;
            selectedTyre = defaultRimIndex;
            for (int i = 0; i < tyres.Count; i++)
            {
                Destroy(tyres[i].gameObject);
            }

            tyres.Clear();
            SetFrontAxleRims();
            SetRearAxleRims();
            SetWheelConfigDefaultData();
            SetBrakeLocks();
            if (!updateTyre)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// Counts rims by loading every asset under the folder, then asks Unity to unload assets
        /// nothing references any more.
        /// </summary>
        private int GetTotalRimCount()
        {
            Object[] objs = Resources.LoadAll("CarParts/CarRims");
            int totalLength = objs.Length;
            Resources.UnloadUnusedAssets();
            return totalLength;
        }

        /// <summary>
        ///  Tyre assign
        /// </summary>
        /// <param name="rimIndex"></param>
        public void SetCarRims(int rimIndex)
        {
            selectedTyre = rimIndex;
            // Destroy is deferred to the end of the frame, so old tyre objects linger briefly. The
            // list is cleared so only the new Tyres get textures and colours. Brake locks come
            // last because they are taken from the new rims.
            for (int i = 0; i < tyres.Count; i++)
            {
                Destroy(tyres[i].gameObject);
            }

            tyres.Clear();
            SetFrontAxleRims();
            SetRearAxleRims();
            SetWheelConfigData();
            SetBrakeLocks();
        }

        /// <summary>
        /// An index of 3 loads "CarParts/CarTyres/wheel 3". If the asset is missing or not a
        /// Texture2D, the as-cast yields null and null is handed to every tyre.
        /// </summary>
        public void SetTyreTextures(int tyreIndex)
        {
            selectedTyreTexture = tyreIndex;
            Texture2D T = Resources.Load("CarParts/CarTyres/wheel " + tyreIndex) as Texture2D;
            for (int i = 0; i < tyres.Count; i++)
            {
                tyres[i].SetTyreTexture(T);
            }
        }

        /// <summary>
        /// Only tyres spawned so far are tinted; newly spawned rims need the colour applied again,
        /// as PanelRimList_onSelectRim does.
        /// </summary>
        public void SetTyreRimColor(Color color)
        {
            for (int i = 0; i < tyres.Count; i++)
            {
                tyres[i].AssignRimColor(color);
            }
        }

        /// <summary>
        /// Returns the wheel anchor transforms, not Tyre objects, in the order FL, FR, RL, RR, then
        /// left and right for each extra axle; one extra axle gives six entries.
        /// </summary>
        public List<Transform> GetAllTyreTransforms()
        {
            List<Transform> transforms = new List<Transform>();
            transforms.Add(frontAxle.leftWheel);
            transforms.Add(frontAxle.rightWheel);
            transforms.Add(rearAxle.leftWheel);
            transforms.Add(rearAxle.rightWheel);

            for (int i = 0; i < extraAxles.Count; i++)
            {
                transforms.Add(extraAxles[i].leftWheel);
                transforms.Add(extraAxles[i].rightWheel);
            }

            return transforms;
        }

        /// <summary>
        /// args is "tag,value". "FR,0.35" sets the front radius to 0.35, and any tag other than
        /// "FR" means rear. A missing comma throws IndexOutOfRangeException, and float.Parse throws
        /// on text it cannot read in the current culture.
        /// </summary>
        public void SetTireRadius(string args)
        {
            string[] splittedTime = args.Split(',');
            bool value = splittedTime[0].Equals("FR") ? true : false;

            AxelType type = value ? AxelType.Front : AxelType.Rear;
            float radius = float.Parse(splittedTime[1]);

            if (type == AxelType.Front)
            {
                frontAxleWheelRedius = radius;
                frontAxle.leftWheelCollider.radius = radius;
                frontAxle.rightWheelCollider.radius = radius;

                // When a VPWheelCollider is present, the physics vehicle's radius is also set, by
                // wheel index.
                if (frontAxle.leftWheelCollider.GetComponent<VPWheelCollider>())
                {
                    frontAxle.leftWheelCollider.GetComponent<VPWheelCollider>().vehicle.SetWheelRadius(0, radius);
                    frontAxle.leftWheelCollider.GetComponent<VPWheelCollider>().vehicle.SetWheelRadius(1, radius);
                }

                // Rebaking regenerates the wheel meshes for the new radius.
                frontAxle.leftTyreComponent.GetComponent<Tyre>().BakeWheel();
                frontAxle.rightTyreComponent.GetComponent<Tyre>().BakeWheel();

                // Baking rebuilds the tyre meshes, so the car's tyre texture is applied again
                // afterwards.
                SetTyreTexturesOnLoad();
            }
            else
            {
                rearAxleWheelRedius = radius;
                rearAxle.leftWheelCollider.radius = radius;
                rearAxle.rightWheelCollider.radius = radius;

                if (rearAxle.leftWheelCollider.GetComponent<VPWheelCollider>())
                {
                    frontAxle.leftWheelCollider.GetComponent<VPWheelCollider>().vehicle.SetWheelRadius(2, radius);
                    frontAxle.leftWheelCollider.GetComponent<VPWheelCollider>().vehicle.SetWheelRadius(3, radius);
                }

                rearAxle.leftTyreComponent.GetComponent<Tyre>().BakeWheel();
                rearAxle.rightTyreComponent.GetComponent<Tyre>().BakeWheel();

                SetTyreTexturesOnLoad();
            }

            // Runs after either branch; a missing child gives null from Find, which
            // ChangeLayersRecursively ignores.
            ChangeLayersRecursively(transform.parent.Find("Wheel Transforms"), "RCC");
            ChangeLayersRecursively(transform.parent.Find("Wheel Colliders"), "RCC");
        }

        /// <summary>
        /// Sets the layer depth-first on the transform and every descendant.
        /// </summary>
        public void ChangeLayersRecursively(Transform trans, string layerName)
        {
            if (trans == null)
                return;

            trans.gameObject.layer = LayerMask.NameToLayer(layerName);

            foreach (Transform child in trans)
            {
                ChangeLayersRecursively(child, layerName);
            }
        }

        /// <summary>
        /// "FR,0.5" passes 0.25: the local named diameter holds half the parsed value. The collider
        /// choice follows targetWheels from the last DisableTireOnly, and any value other than Both
        /// or Left goes to the right collider.
        /// </summary>
        public void OnGetRimDiameter(string args)
        {
            string[] splittedTime = args.Split(',');
            bool value = splittedTime[0].Equals("FR") ? true : false;

            AxelType type = value ? AxelType.Front : AxelType.Rear;
            float diameter = (float.Parse(splittedTime[1]) / 2);

            if (type == AxelType.Front)
            {
                if (targetWheels == TargetWheel.Both)
                {
                    frontAxle.SetBothColliderRadius(diameter);
                }
                else if (targetWheels == TargetWheel.Left)
                {
                    frontAxle.SetLeftColliderRadius(diameter);
                }
                else
                {
                    frontAxle.SetRightColliderRadius(diameter);
                }
            }
            else
            {
                if (targetWheels == TargetWheel.Both)
                {
                    rearAxle.SetBothColliderRadius(diameter);
                }
                else if (targetWheels == TargetWheel.Left)
                {
                    rearAxle.SetLeftColliderRadius(diameter);
                }
                else
                {
                    rearAxle.SetRightColliderRadius(diameter);
                }
            }
        }

        private void SetTyreTexturesOnLoad()
        {
            SetTyreTextures(selectedTyreTexture);
        }

        /// <summary>
        /// Undoes DisableTireOnly: it restores the collider radius from the stored axle radius and
        /// reactivates the tyre's "Tire/Side" child. An axel other than Front or Rear does nothing,
        /// and a target other than Left is treated as right.
        /// </summary>
        public void EnableTireOnly(AxelType axel, TargetWheel target)
        {
            if (axel == AxelType.Front)
            {
                if (target == TargetWheel.Left)
                {
                    frontAxle.SetLeftColliderRadius(frontAxleWheelRedius);
                    var tempObj = frontAxle.leftTyreComponent.transform.Find("Tire").Find("Side");
                    if (tempObj != null)
                    {
                        tempObj.gameObject.SetActive(true);
                    }
                }
                else
                {
                    frontAxle.SetRightColliderRadius(frontAxleWheelRedius);

                    var tempObj = frontAxle.rightTyreComponent.transform.Find("Tire").Find("Side");
                    if (tempObj != null)
                    {
                        tempObj.gameObject.SetActive(true);
                    }
                }

            }
            else if (axel == AxelType.Rear)
            {
                if (target == TargetWheel.Left)
                {
                    rearAxle.SetLeftColliderRadius(rearAxleWheelRedius);
                    var tempObj = rearAxle.leftTyreComponent.transform.Find("Tire").Find("Side");
                    if (tempObj != null)
                    {
                        tempObj.gameObject.SetActive(true);
                    }
                }
                else
                {
                    rearAxle.SetRightColliderRadius(rearAxleWheelRedius);

                    var tempObj = rearAxle.rightTyreComponent.transform.Find("Tire").Find("Side");
                    if (tempObj != null)
                    {
                        tempObj.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the target for OnGetRimDiameter, asks the axle for its rim diameter with this
        /// GameObject, and hides "Tire/Side" on the chosen wheel.
        /// </summary>
        public void DisableTireOnly(AxelType axel, TargetWheel target)
        {
            targetWheels = target;

            if (axel == AxelType.Front)
            {
                frontAxle.GetRimDiameter(gameObject, target == TargetWheel.Left ? true : false);
                Transform tempObj = null;
                if (target == TargetWheel.Left)
                {
                    tempObj = frontAxle.leftTyreComponent.transform.Find("Tire").Find("Side");
                }
                else
                {
                    tempObj = frontAxle.rightTyreComponent.transform.Find("Tire").Find("Side");
                }
                if (tempObj != null)
                {
                    tempObj.gameObject.SetActive(false);
                }
            }
            else if (axel == AxelType.Rear)
            {
                rearAxle.GetRimDiameter(gameObject, target == TargetWheel.Left ? true : false);
                Transform tempObj = null;
                if (target == TargetWheel.Left)
                {
                    tempObj = rearAxle.leftTyreComponent.transform.Find("Tire").Find("Side");
                }
                else
                {
                    tempObj = rearAxle.rightTyreComponent.transform.Find("Tire").Find("Side");
                }
                if (tempObj != null)
                {
                    tempObj.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Set break posticion on tyre switch, coz of tyre bake renew tyre transform
        /// </summary>
        public void SetBrakeLocks()
        {
            // destroy old break locks
            Transform wheelTransforms = transform.parent.Find("Wheel Transforms");
            // Removes every child named brake_lock from each wheel anchor; Destroy is deferred, so
            // the foreach over children is not disturbed.
            foreach (Transform l_child in wheelTransforms)
            {
                if (l_child.childCount > 0)
                {
                    foreach (Transform l_child_ in l_child)
                    {
                        if (l_child_.name.Equals("brake_lock"))
                        {
                            Destroy(l_child_.gameObject);
                        }
                    }
                }
            }
            // create new 
            Transform rimObj = frontAxle.rightTyreComponent.transform.Find("Rim");
            // Right-side rims get a zero rotation and left-side rims 180° around X, for both
            // axles.
            rimObj.localEulerAngles = new Vector3(0, 0, 0);
            Transform breakObj = rimObj.Find("brake_lock");
            Transform brL_FR = wheelTransforms.Find("BL_FR");
            brL_FR.SetParent(wheelTransforms);
            // Each brake-lock holder is moved to its wheel's position and bound to that wheel and
            // collider before the rim's brake_lock is reparented under it.
            brL_FR.position = frontAxle.rightWheel.position;

            brL_FR.gameObject.GetComponent<WheelBreakLockHelper>().SetWheel(frontAxle.rightWheel, frontAxle.rightWheelCollider);
            // The front-right rim is the only one checked: with no brake_lock there, the method
            // stops before the other three corners.
            if (!breakObj)
            {
                return;
            }
            breakObj.SetParent(brL_FR);


            rimObj = frontAxle.leftTyreComponent.transform.Find("Rim");
            rimObj.localEulerAngles = new Vector3(180, 0, 0);
            breakObj = rimObj.Find("brake_lock");
            Transform brL_FL = wheelTransforms.Find("BL_FL");
            brL_FL.SetParent(wheelTransforms);
            brL_FL.position = frontAxle.leftWheel.position;
            brL_FL.gameObject.GetComponent<WheelBreakLockHelper>().SetWheel(frontAxle.leftWheel, frontAxle.leftWheelCollider);
            breakObj.SetParent(brL_FL);

            rimObj = rearAxle.rightTyreComponent.transform.Find("Rim");
            rimObj.localEulerAngles = new Vector3(0, 0, 0);
            breakObj = rimObj.Find("brake_lock");
            Transform brL_RR = wheelTransforms.Find("BL_RR");
            brL_RR.SetParent(wheelTransforms);
            brL_RR.position = rearAxle.rightWheel.position;
            brL_RR.gameObject.GetComponent<WheelBreakLockHelper>().SetWheel(rearAxle.rightWheel, rearAxle.rightWheelCollider);
            breakObj.SetParent(brL_RR);

            rimObj = rearAxle.leftTyreComponent.transform.Find("Rim");
            rimObj.localEulerAngles = new Vector3(180, 0, 0);
            breakObj = rimObj.Find("brake_lock");
            Transform brL_RL = wheelTransforms.Find("BL_RL");
            brL_RL.SetParent(wheelTransforms);
            brL_RL.position = rearAxle.leftWheel.position;
            breakObj.SetParent(brL_RL);
            brL_RL.gameObject.GetComponent<WheelBreakLockHelper>().SetWheel(rearAxle.leftWheel, rearAxle.leftWheelCollider);
        }

        private void PanelTyreList_onSelectTyre(int index)
        {
            SetTyreTextures(index);
        }

        /// <summary>
        /// Writes the snapshot into both axles' DataManager fields first. SetCarRims then reads
        /// DataManager through SetWheelConfigData, so the axles pick up the reset values; the event
        /// fires last so listeners see the final state.
        /// </summary>
        private void PanelWheelConfig_onResetTyreConfig()
        {
            Debug.Log("Reset Settings");

            DataManager.Instance.CarConfig.FrontAxelTrackWidth = defaultValue.wheelAlignment;
            DataManager.Instance.CarConfig.RearAxelTrackWidth = defaultValue.wheelAlignment;
            DataManager.Instance.CarConfig.FrontAxelWheelWidth = defaultValue.wheelWidth;
            DataManager.Instance.CarConfig.RearAxelWheelWidth = defaultValue.wheelWidth;
            DataManager.Instance.CarConfig.FrontAxelTyreDiameter = defaultValue.tyreDiameter;
            DataManager.Instance.CarConfig.RearAxelTyreDiameter = defaultValue.tyreDiameter;
            DataManager.Instance.CarConfig.FrontAxelRimSize = defaultValue.rimSize;
            DataManager.Instance.CarConfig.RearAxelRimSize = defaultValue.rimSize;
            DataManager.Instance.CarConfig.FrontAxleSuspension = defaultValue.suspensionTargetValue;
            DataManager.Instance.CarConfig.RearAxleSuspension = defaultValue.suspensionTargetValue;
            DataManager.Instance.CarConfig.RimId = defaultRimIndex;
            DataManager.Instance.CarConfig.TyreId = defaultTyreId;

            SetCarRims(defaultRimIndex);
            SetTyreTextures(defaultTyreId);
            SetTyreRimColor(UIManager.Instance.SelectedCar.defaultRimColor);

            RaiseOnTyreValueResetSuccessfully();
        }

        /// <summary>
        /// Geometry is taken only from the front-axle fields and applied to both axles; suspension
        /// is per axle. Collider centres are set after suspension. None of the calls shown passes
        /// data, so DataManager is used.
        /// </summary>
        private void SetWheelConfigData(CarConfigData data = null)
        {
            CarConfigData tData = null;
            if (data == null)
            {
                tData = DataManager.Instance.CarConfig;

            }
            else
            {
                tData = data;
            }
            PanelTireSettings_onTrackWidthChanged(tData.FrontAxelTrackWidth);
            PanelTireSettings_onTireWidthChanged(tData.FrontAxelWheelWidth);
            PanelTireSettings_onTireHeightChanged(tData.FrontAxelTyreDiameter);
            PanelTireSettings_onRimSizeChanged(tData.FrontAxelRimSize);
            frontAxle.SetSuspensionDistance(tData.FrontAxleSuspension, !updateTyre);
            rearAxle.SetSuspensionDistance(tData.RearAxleSuspension, !updateTyre);
            frontAxle.SetWheelColliderCenter();
            rearAxle.SetWheelColliderCenter();
        }

        /// <summary>
        /// SetRim is called left then right, and SetTireAxel then tags the axle.
        /// </summary>
        private void SetFrontAxleRims()
        {
            SetRim(frontAxle.leftWheel, frontAxle.leftWheelCollider, false, frontAxle);
            SetRim(frontAxle.rightWheel, frontAxle.rightWheelCollider, true, frontAxle);
            frontAxle.SetTireAxel(AxelType.Front);
        }

        private void SetRearAxleRims()
        {
            SetRim(rearAxle.leftWheel, rearAxle.leftWheelCollider, false, rearAxle);
            SetRim(rearAxle.rightWheel, rearAxle.rightWheelCollider, true, rearAxle);
            rearAxle.SetTireAxel(AxelType.Rear);
        }

        /// <summary>
        /// A selectedTyre of 2 loads "CarParts/CarRims/Rim 3". The instance is parented to the
        /// wheel anchor with a zeroed local transform so it sits exactly on it. Its GameObject is
        /// stored on the axle, where SetBrakeLocks, SetTireRadius and the Enable/Disable methods
        /// find it.
        /// </summary>
        private void SetRim(Transform tyreTransform, WheelCollider wheelCollider, bool isRight, Axle axel)
        {
            GameObject rim = Resources.Load("CarParts/CarRims/Rim " + (selectedTyre + 1)) as GameObject;
            GameObject tire = Instantiate(rim);
            tire.transform.parent = tyreTransform;
            tire.transform.localPosition = Vector3.zero;
            tire.transform.localEulerAngles = Vector3.zero;
            tire.transform.localScale = Vector3.one;
            Tyre t = tire.GetComponent<Tyre>();
            t.AttahWheel(wheelCollider, isRight, updateTyre);
            t.AttachTyreTransform(tyreTransform);
            tyres.Add(t);

            if (isRight)
            {
                axel.rightTyreComponent = tire;
            }
            else
            {
                axel.leftTyreComponent = tire;
            }
        }

        /// <summary>
        /// Width, profile and rim size come from the front axle's own fields, and each axle keeps
        /// its own suspension target; the default tyre texture is applied last.
        /// </summary>
        private void SetWheelConfigDefaultData()
        {
            Debug.LogError("frontAxle.rimSize : " + frontAxle.rimSize);
            PanelTireSettings_onTireWidthChanged(frontAxle.wheelWidth);
            PanelTireSettings_onTireHeightChanged(frontAxle.tyreDiameter);
            PanelTireSettings_onRimSizeChanged(frontAxle.rimSize);
            frontAxle.SetSuspensionDistance(frontAxle.suspensionTargetValue, !updateTyre);
            rearAxle.SetSuspensionDistance(rearAxle.suspensionTargetValue, !updateTyre);
            SetTyreTextures(defaultTyreId);
        }

        private void CopyDefaultTyreConfigValues()
        {
            defaultValue.rimSize = frontAxle.rimSize;
            defaultValue.suspensionTargetValue = frontAxle.suspensionTargetValue;
            defaultValue.tyreDiameter = frontAxle.tyreDiameter;
            defaultValue.wheelAlignment = frontAxle.wheelAlignment;
            defaultValue.wheelWidth = frontAxle.wheelWidth;
        }

        /// <summary>
        /// The same width is applied to both axles, so per-axle track widths are not kept.
        /// </summary>
        private void PanelTireSettings_onTrackWidthChanged(float width)
        {
            frontAxle.SetTrackWidth(width);
            rearAxle.SetTrackWidth(width);
        }

        /// <summary>
        /// Each geometry handler sets both axles and then rebakes both, so applying width, profile
        /// and rim size in turn bakes three times.
        /// </summary>
        private void PanelTireSettings_onTireWidthChanged(float width)
        {
            frontAxle.SetTyreWidth(width);
            rearAxle.SetTyreWidth(width);
            frontAxle.BakeWheel(gameObject);
            rearAxle.BakeWheel(gameObject);

        }

        private void PanelTireSettings_onTireHeightChanged(float height)
        {
            frontAxle.SetTyreProfile(height);
            rearAxle.SetTyreProfile(height);
            frontAxle.BakeWheel(gameObject);
            rearAxle.BakeWheel(gameObject);
        }

        private void PanelTireSettings_onRimSizeChanged(float size)
        {
            frontAxle.SetRimSize(size);
            rearAxle.SetRimSize(size);
            frontAxle.BakeWheel(gameObject);
            rearAxle.BakeWheel(gameObject);
        }

        /// <summary>
        /// New rim prefabs carry no colour, so the stored rim colour is applied again right after
        /// spawning.
        /// </summary>
        private void PanelRimList_onSelectRim(int index)
        {
            SetCarRims(index);
            SetTyreRimColor(DataManager.Instance.CarConfig.RimColor);
        }

        /// <summary>
        /// value is a 0..1 fraction of each axle's range, and Mathf.Lerp clamps it: front range
        /// 0.1..0.3 with value 0.25 gives 0.15. Front, Rear and Extra each touch only their own
        /// axles; any other AxelType, such as All, sets every axle.
        /// </summary>
        private void PanelRimList_onSuspensionValueChanged(float value, AxelType axelToEdit)
        {
            if (axelToEdit == AxelType.Front)
            {
                frontAxle.SetSuspensionDistance(
                    Mathf.Lerp(frontAxle.suspensionRange.min, frontAxle.suspensionRange.max, value), false);
            }
            else if (axelToEdit == AxelType.Rear)
            {
                rearAxle.SetSuspensionDistance(
                    Mathf.Lerp(rearAxle.suspensionRange.min, rearAxle.suspensionRange.max, value), false);
            }
            else if (axelToEdit == AxelType.Extra)
            {
                for (int i = 0; i < extraAxles.Count; i++)
                {
                    extraAxles[i].SetSuspensionDistance(
                        Mathf.Lerp(extraAxles[i].suspensionRange.min, extraAxles[i].suspensionRange.max, value), false);
                }
            }
            else
            {
                frontAxle.SetSuspensionDistance(
                    Mathf.Lerp(frontAxle.suspensionRange.min, frontAxle.suspensionRange.max, value), false);
                rearAxle.SetSuspensionDistance(
                    Mathf.Lerp(rearAxle.suspensionRange.min, rearAxle.suspensionRange.max, value), false);

                for (int i = 0; i < extraAxles.Count; i++)
                {
                    extraAxles[i].SetSuspensionDistance(
                        Mathf.Lerp(extraAxles[i].suspensionRange.min, extraAxles[i].suspensionRange.max, value), false);
                }
            }
        }
    }
}
