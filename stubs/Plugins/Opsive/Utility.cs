// Stand-in for Opsive's third-person controller Utility and Constants: finds the camera that follows a character and caches component look-ups.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public static class Utility
    {
        public static Dictionary<string, Type> s_TypeLookup = new Dictionary<string, Type>();
        public static Dictionary<GameObject, Camera> s_GameObjectCameraMap = new Dictionary<GameObject, Camera>();
        public static Dictionary<GameObject, Dictionary<Type, Component>> s_GameObjectComponentMap = new Dictionary<GameObject, Dictionary<Type, Component>>();

        public static Camera FindCamera(GameObject character)
        {
            if (character != null && s_GameObjectCameraMap.TryGetValue(character, out var cached) && cached != null) return cached;
            Camera found = null;
            foreach (var controller in UnityEngine.Object.FindObjectsOfType<CameraController>())
                if (controller.Character == character) found = controller.GetComponent<Camera>();
            if (found == null) found = Camera.main;
            if (character != null && found != null) s_GameObjectCameraMap[character] = found;
            return found;
        }

        public static T GetComponentForType<T>(GameObject target) where T : Component
        {
            if (!s_GameObjectComponentMap.TryGetValue(target, out var map)) s_GameObjectComponentMap[target] = map = new Dictionary<Type, Component>();
            if (!map.TryGetValue(typeof(T), out var component) || component == null) map[typeof(T)] = component = target.GetComponent<T>();
            return (T)component;
        }
    }

    public static class Constants
    {
        public const string UseInputName = "Fire1";
        public const string ZoomInputName = "Fire2";
    }
}
