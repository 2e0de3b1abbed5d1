using System;
using FenteRel.VPExtensions;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using VehiclePhysics;

// Gathers the car's burnout tyres: their strength, heat, blasts and repairs.
public class VPBurnoutManager : MonoBehaviour
{
    public VPTireFrictionModifier[] rearAxelTireModifiers;
    public VPTyreBurnout[] burnoutTyres;

    // Heat of the hottest tyre, 0..1.
    public float burnout;

    public event Action<int> onTyreBlast;
    public event Action onRepairTyre;

    void Awake()
    {
        if (burnoutTyres == null || burnoutTyres.Length == 0)
        {
            burnoutTyres = GetComponentsInChildren<VPTyreBurnout>();
        }
    }

    void Update()
    {
        float heat = 0;
        for (int i = 0; i < burnoutTyres.Length; i++)
        {
            heat = Mathf.Max(heat, burnoutTyres[i].totalHeat / 100f);
        }
        burnout = heat;
    }

    // Side 0 is the left rear tyre, 1 the right one; a car without that tyre reads full strength.
    public float GetTireStrength(int side)
    {
        VPTyreBurnout tyre = FindTyre(AxelType.Rear, side);
        return tyre != null ? tyre.tireStrength : 100f;
    }

    // Used for network cars: blasts the tyre the owner reported.
    public void SetTirePunctured(AxelType axel, int side)
    {
        VPTyreBurnout tyre = FindTyre(axel, side);
        if (tyre != null && tyre.tireStrength > 0)
        {
            tyre.BlastTire();
        }
    }

    public void OnTireBlast(int side)
    {
        if (onTyreBlast != null)
        {
            onTyreBlast(side);
        }
    }

    public void ResetTyre()
    {
        for (int i = 0; i < burnoutTyres.Length; i++)
        {
            burnoutTyres[i].ResetTire();
        }
        if (onRepairTyre != null)
        {
            onRepairTyre();
        }
    }

    VPTyreBurnout FindTyre(AxelType axel, int side)
    {
        for (int i = 0; i < burnoutTyres.Length; i++)
        {
            VPTyreBurnout tyre = burnoutTyres[i];
            bool onAxle = axel == AxelType.Front ? tyre.axle == 0 : tyre.axle != 0;
            int tyreSide = tyre.wheelPos == VehicleBase.WheelPos.Right ? 1 : 0;
            if (onAxle && tyreSide == side)
            {
                return tyre;
            }
        }
        return null;
    }
}
