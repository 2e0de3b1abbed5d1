/*
 * Holds one axle's wheel setup for a configurable car and applies every edit to both sides at
 * once. Slider fractions from 0 to 1 are mapped through the MinMaxRange fields into real sizes and
 * stored in the matching public fields. Those sizes then go either to the left and right
 * WheelColliders (and their VPWheelCollider components when present) or, by Unity SendMessage, to
 * the left and right tyre objects. Suspension keeps a target value: SetSuspensionDistance applies
 * it at once, and SmoothSuspensionDistance moves toward it frame by frame.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace TorveVel.Templates.CarConfigurations
{
    [Serializable]
    public partial class Axle
    {
        public Transform leftWheel;
        public WheelCollider leftWheelCollider;
        public Transform rightWheel;
        public WheelCollider rightWheelCollider;
        public MinMaxRange suspensionRange;
        public MinMaxRange rimSizeRange;
        public MinMaxRange tyreHeightRange;
        public MinMaxRange tyreWidthRange;
        public MinMaxRange trackWidthRange;

        /// <summary>
        /// Suspension goal, stored unclamped; both methods that apply it to the colliders clamp it
        /// to suspensionRange first.
        /// </summary>
        public float suspensionTargetValue;
        public float rimSize;
        public float tyreDiameter;
        public float wheelWidth;
        /// <summary>
        /// Each wheel collider's local x distance from its parent, so the full track is twice this
        /// value.
        /// </summary>
        public float wheelAlignment;
        public AxelType jointAxel;
        public GameObject leftTyreComponent;
        public GameObject rightTyreComponent;
        public Vector3 wheelColliderCenter;

        /// <summary>
        /// Defaults for a newly constructed axle; values saved by Unity serialization replace them
        /// on load.
        /// </summary>
        public Axle()
        {
            wheelColliderCenter = Vector3.zero;
            suspensionTargetValue = 0.1f;
            rimSize = 1;
            tyreDiameter = 1;
            wheelWidth = 1;
            wheelAlignment = 1f;
        }

        public void SetSuspensionDistance(float distance, bool isImmediate = false)
        {
            suspensionTargetValue = distance;
            // Whether the left collider has a VPWheelCollider decides the branch for both sides.
            // Example: with a range of 0.05–0.3 and a distance of 0.5, the target stores 0.5 but
            // the colliders get 0.3.
            if (leftWheelCollider.GetComponent<VPWheelCollider>())
            {
                float suspensionDistance = Mathf.Clamp(suspensionTargetValue, suspensionRange.min, suspensionRange.max);
                leftWheelCollider.GetComponent<VPWheelCollider>().suspensionDistance = suspensionDistance;
                leftWheelCollider.GetComponent<VPWheelCollider>().suspensionAnchor = 1;

                rightWheelCollider.GetComponent<VPWheelCollider>().suspensionDistance = suspensionDistance;
                rightWheelCollider.GetComponent<VPWheelCollider>().suspensionAnchor = 1;
            }
            else
            {
                leftWheelCollider.suspensionDistance = Mathf.Clamp(suspensionTargetValue, suspensionRange.min, suspensionRange.max);
                // The right side copies the left's already clamped value, so the two stay equal.
                rightWheelCollider.suspensionDistance = leftWheelCollider.suspensionDistance;
            }
        }

        public void GetRimDiameter(GameObject receiver, bool left = true)
        {
            if (left)
            {
                leftTyreComponent.SendMessage("GetRimDiameter", receiver);
            }
            else
            {
                rightTyreComponent.SendMessage("GetRimDiameter", receiver);
            }
        }

        public void SetWheelColliderCenter()
        {
            leftWheelCollider.center = wheelColliderCenter;
            rightWheelCollider.center = wheelColliderCenter;
        }

        public void SmoothSuspensionDistance(float smoothDamp)
        {
            if (leftWheelCollider == null || rightWheelCollider == null)
            {
                return;
            }

            // Each call closes the fraction Time.deltaTime * smoothDamp of the remaining gap and
            // then clamps. Example: current 0.1, target 0.3, deltaTime 0.02 and smoothDamp 5 give
            // t = 0.1 and a result of 0.12. Lerp clamps t to 1, so a large smoothDamp jumps
            // straight to the target.
            leftWheelCollider.suspensionDistance = Mathf.Clamp(Mathf.Lerp(leftWheelCollider.suspensionDistance, suspensionTargetValue, Time.deltaTime * smoothDamp), suspensionRange.min, suspensionRange.max);
            rightWheelCollider.suspensionDistance = leftWheelCollider.suspensionDistance;

            leftWheelCollider.brakeTorque = 2000f;
            rightWheelCollider.brakeTorque = 2000f;
        }

        public void SetTrackWidth(float width)
        {
            // Lerp clamps width to 0–1. Example: a range of 0.7–0.9 with width 0.5 gives 0.8,
            // which puts the left collider at local x −0.8 and the right at +0.8. The local y and
            // z are reset to zero.
            wheelAlignment = Mathf.Lerp(trackWidthRange.min, trackWidthRange.max, width);
            leftWheelCollider.transform.localPosition = Vector3.left * wheelAlignment;
            rightWheelCollider.transform.localPosition = Vector3.right * wheelAlignment;
        }

        public void SetTyreWidth(float width)
        {
            // Same 0–1 mapping, here through tyreWidthRange; both tyre objects get the mapped
            // width.
            wheelWidth = Mathf.Lerp(tyreWidthRange.min, tyreWidthRange.max, width);
            leftTyreComponent.SendMessage("SetWidth", wheelWidth);
            rightTyreComponent.SendMessage("SetWidth", wheelWidth);
        }

        public void SetTyreProfile(float profile)
        {
            tyreDiameter = Mathf.Lerp(tyreHeightRange.min, tyreHeightRange.max, profile);
            leftTyreComponent.SendMessage("SetProfile", tyreDiameter);
            rightTyreComponent.SendMessage("SetProfile", tyreDiameter);
        }

        public void SetRimSize(float rimSize)
        {
            // The parameter hides the field, so this.rimSize holds the mapped value that is sent
            // on.
            this.rimSize = Mathf.Lerp(rimSizeRange.min, rimSizeRange.max, rimSize);
            leftTyreComponent.SendMessage("SetRimSize", this.rimSize);
            rightTyreComponent.SendMessage("SetRimSize", this.rimSize);
        }

        public void SetTireAxel(AxelType axel)
        {
            jointAxel = axel;
            // Front maps to "FR"; every other AxelType maps to "RR".
            string mesh = (axel == AxelType.Front) ? "FR" : "RR";
            leftTyreComponent.SendMessage("SetTireAxel", mesh);
            rightTyreComponent.SendMessage("SetTireAxel", mesh);
        }

        public void BakeWheel(GameObject recieveObject)
        {
            leftTyreComponent.SendMessage("BakeWheel", recieveObject);
            rightTyreComponent.SendMessage("BakeWheel", recieveObject);

        }

        public void SetWheelColliderRadius(float radius, Action calle)
        {
            leftWheelCollider.radius = radius;
            rightWheelCollider.radius = radius;
            // The Unity colliders always get the radius, and the VPWheelCollider components get it
            // only when the left one exists. Both tyres are then rebaked and calle runs last;
            // calle must be non-null or the call throws.
            if (leftWheelCollider.GetComponent<VPWheelCollider>())
            {
                leftWheelCollider.GetComponent<VPWheelCollider>().radius = radius;
                rightWheelCollider.GetComponent<VPWheelCollider>().radius = radius;
            }
            leftTyreComponent.GetComponent<Tyre>().BakeWheel();
            rightTyreComponent.GetComponent<Tyre>().BakeWheel();
            calle();
        }

        /// <summary>
        /// Unlike SetWheelColliderRadius, these three touch only VPWheelCollider components and do
        /// no rebaking; without that component they do nothing.
        /// </summary>
        public void SetBothColliderRadius(float radius)
        {
            if (leftWheelCollider.GetComponent<VPWheelCollider>())
            {
                leftWheelCollider.GetComponent<VPWheelCollider>().radius = radius;
                rightWheelCollider.GetComponent<VPWheelCollider>().radius = radius;
            }
        }
        public void SetLeftColliderRadius(float radius)
        {
            if (leftWheelCollider.GetComponent<VPWheelCollider>())
            {
                leftWheelCollider.GetComponent<VPWheelCollider>().radius = radius;
            }
        }
        public void SetRightColliderRadius(float radius)
        {
            if (rightWheelCollider.GetComponent<VPWheelCollider>())
            {
                rightWheelCollider.GetComponent<VPWheelCollider>().radius = radius;
            }
        }
    }
}
