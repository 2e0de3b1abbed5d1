// Stand-in for Vehicle Physics Pro's VehicleBase and VehicleBehaviour: the vehicle keeps its data bus and wheel states and calls the VehicleBehaviours on its object and children.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VehiclePhysics
{
    public abstract class VehicleBase : MonoBehaviour
    {
        public enum WheelPos { Left, Right }
        public enum VehicleSleepCriteria { Normal, Relaxed }

        public class WheelState
        {
            public Vector2 tireSlip;
            public float combinedTireSlip;
        }

        public Transform centerOfMass;
        public VehicleSleepCriteria vehicleSleepCriteria;

        public DataBus data { get; } = new DataBus();
        public WheelState[] wheelState { get; protected set; } = new WheelState[0];
        public Rigidbody cachedRigidbody { get; private set; }
        public Transform cachedTransform { get; private set; }

        readonly List<VehicleBehaviour> m_Behaviours = new List<VehicleBehaviour>();

        public int GetWheelIndex(int axle, WheelPos position) => axle * 2 + (position == WheelPos.Right ? 1 : 0);

        protected virtual void Awake()
        {
            cachedRigidbody = GetComponent<Rigidbody>();
            cachedTransform = transform;
        }

        protected virtual void OnDisable()
        {
            foreach (var b in m_Behaviours) if (b != null) b.OnDisableVehicle();
            m_Behaviours.Clear();
        }

        // Behaviours added after the vehicle started are picked up on the next step.
        IEnumerable<VehicleBehaviour> Behaviours()
        {
            foreach (var b in GetComponentsInChildren<VehicleBehaviour>().Where(b => b.enabled && !m_Behaviours.Contains(b)).ToList())
            {
                m_Behaviours.Add(b);
                b.vehicle = this;
                b.OnEnableVehicle();
            }
            m_Behaviours.RemoveAll(b => b == null);
            return m_Behaviours.Where(b => b.enabled).ToList();
        }

        protected abstract void DoUpdate();
        protected abstract void DoFixedUpdate();

        void Update()
        {
            DoUpdate();
            foreach (var b in Behaviours()) b.UpdateVehicle();
        }

        void FixedUpdate()
        {
            DoFixedUpdate();
            foreach (var b in Behaviours()) b.FixedUpdateVehicle();
        }
    }

    public abstract class VehicleBehaviour : MonoBehaviour
    {
        public VehicleBase vehicle { get; internal set; }

        public virtual void OnEnableVehicle() { }
        public virtual void OnDisableVehicle() { }
        public virtual void UpdateVehicle() { }
        public virtual void FixedUpdateVehicle() { }
    }
}
