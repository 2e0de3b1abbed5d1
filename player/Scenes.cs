using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>The scenes of the game as the host builds them: the objects and components each scene holds; the
    /// stand-in fills their serialized references, and what it cannot know is set here.</summary>
    public static partial class Scenes
    {
        public const string First = "Initializer";

        public static void Register()
        {
            SceneManager.Register(First, 0, Boot);
            SceneManager.Register("CarGarage", 1, Garage);
            var levels = new[] { "Main", "City 01", "HighWayLevel", "Tafger" };
            for (int i = 0; i < levels.Length; i++) SceneManager.Register(levels[i], 5 + i, City);
            SceneManager.Register("UserBanned", 2, () => Root("UserBannedView", "UserBannedView"));
            SceneManager.Register("MultipleLogin", 3, () => Root("MultipleLoginFoundView", "MultipleLoginFoundView"));
            SceneManager.Register("UserHacked", 4, () => Root("HeckDetectedView", "HeckDetectedView"));
        }

        /// <summary>Scene 0: the managers and the Initializer, kept across loads under one root.</summary>
        static void Boot()
        {
            var kept = Root("Managers");
            Views(Child(kept, "AdditiveUI", "AdditiveUIManager"));
            foreach (var manager in new[] { "DataManager", "ProfileManager", "PlayfabManager", "ContentManager", "PlayerManager",
                "SceneController", "TextChatManager", "UnityIAPManager", "AnalyticsManager", "OneSignalManager", "PollfishManager",
                "AdManager", "GoogleAdmobManager", "UnityAdManager", "ChartBoostAdManager", "SMManager", "DataApiManager",
                "GalleryImagePicker", "GameRestartManager", "NetworkInitializer", "AudioController", "GameMusic", "UIStyle" })
                Child(kept, manager, manager);
            Set(kept, "NetworkInitializer", "networkSource", "PUN");
            Set(kept, "GameMusic", "musicTracks", new[] { "event:/Music/Desert Drive", "event:/Music/City Nights", "event:/Music/Highway" });
            var profiles = Get(kept, "ProfileManager", "profiles") as IDictionary;
            foreach (var type in new[] { "Guest", "GameService", "GameCenter", "Editor" })
                if (profiles != null && Type(type + "Profile") is Type t) profiles[Enum.Parse(Type("ProfileType"), type)] = Activator.CreateInstance(t);
            Elements(kept, "ConfirmationView", "buttonText", 2);
            SocialPopups(kept);
            Shop(kept);
            kept.AddComponent(Type("Initializer")); // on the root it keeps, which a restart destroys (GameRestartManager)
            Set(kept, "Initializer", "dontDestroyMeObj", kept);
            Set(kept, "DataManager", "carListContainer", Resources.Load("CarListContainer", Type("CarListContainer")));
            // This build: app version 1 (title data forces an update above it), car data version 1.0, old saves patched,
            // the server's car data cleaned up once (server clean-up version 1.0).
            Set(kept, "DataManager", "forceUpdateVersion", 1);
            Set(kept, "DataManager", "version", "1.0");
            Set(kept, "DataManager", "forceDataUpdateOnServerVersion", "1.0");
            Set(kept, "DataManager", "needToPatch", true);
            // The guns DataManager holds: their settings come with the title data at login.
            var weapons = JsonUtility.FromJson<System.Collections.Generic.List<com.FenteRel.KingOfSteering2.WeaponConfig>>(Resources.Load<TextAsset>("Garage/Weapons").text);
            foreach (var w in weapons) w.weaponPrefab = Resources.Load<GameObject>("Garage/Weapons/" + w.weaponName);
            foreach (var w in weapons) w.primaryItem = Resources.Load<Opsive.ThirdPersonController.PrimaryItemType>("Network/Items/" + w.weaponName); // the item type its item in a match holds
            Set(kept, "DataManager", "weaponConfigs", weapons);
        }

        // ---- building blocks ----

        static Type Type(string name)
        {
            var type = System.Reflection.Assembly.Load("Assembly-CSharp").GetTypes()
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) || t.Name == name && !t.IsNested);
            if (type == null) Debug.LogWarning("not in the build yet: " + name);
            return type;
        }

        static GameObject Root(string name, params string[] components)
        {
            var go = new GameObject(name);
            foreach (var c in components) if (Type(c) is Type t) go.AddComponent(t);
            return go;
        }

        static GameObject Child(GameObject parent, string name, params string[] components)
        {
            var go = Root(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The views a manager's fields name start hidden, as they are in the scene, each on its own child object.</summary>
        static void Views(GameObject owner)
        {
            foreach (var c in owner.GetComponents<MonoBehaviour>())
                foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                    if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == c.GetType().Assembly)
                        Child(owner, f.Name, f.FieldType.Name).SetActive(false);
        }

        /// <summary>An object the view shows only when asked for (a prompt, a popup, a badge, an effect): built hidden under it.</summary>
        static GameObject Hidden(Component view, string field)
        {
            var go = Child(view.gameObject, field);
            go.SetActive(false);
            Set(view.gameObject, view.GetType().Name, field, go);
            return go;
        }

        /// <summary>An array field that the code indexes gets as many elements as the scene holds, each on its own child object.</summary>
        static void Elements(GameObject root, string component, string field, int count)
        {
            if (!(Find(root, component) is Component c)) return;
            var f = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var type = f.FieldType.GetElementType();
            var array = System.Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                var go = Child(c.gameObject, field + i);
                array.SetValue(type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.AddComponent(type), i);
            }
            f.SetValue(c, array);
        }

        static Component Find(GameObject root, string component) =>
            Type(component) is Type t ? root.GetComponentInChildren(t, true) : null;

        static object Get(GameObject root, string component, string field) =>
            Find(root, component) is Component c ? c.GetType().GetField(field).GetValue(c) : null;

        static void Set(GameObject root, string component, string field, object value)
        {
            if (!(Find(root, component) is Component c)) return;
            var f = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            f.SetValue(c, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
        }
    }
}
