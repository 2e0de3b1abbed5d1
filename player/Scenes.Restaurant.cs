/*
 * Builds the restaurant that a networked level holds. It makes a chair trigger with seat, table
 * and waiter-stand points, and a waiter with a PhotonView, an animator and a nav-mesh agent. It
 * adds hidden sit and stand-up buttons wired to GameplayView, and loads the menu's item pack from
 * Resources. The chair's ChairConfig ties these together, since the trigger, the waiter and the
 * three points all hang off it. GameplayView and InGameUIManager are found with FindObjectOfType,
 * so both must already be in the scene when this runs.
 */
using System.Linq;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.KingOfSteering2.CityBuilder;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The match's restaurant: a chair whose trigger offers the sit button, its table (the food's and the
        /// waiter's places) and the waiter, a scene view the master client walks; the sit and stand-up buttons hidden (the
        /// call-waiter button shows with the stand-up one); the menu the waiter brings lists the restaurant's pack.</summary>
        static void Restaurant()
        {
            var restaurant = Root("Restaurant");
            restaurant.transform.position = new Vector3(-40, 0, 30);
            var chair = Trigger("Chair", new Vector3(-40, 0, 30), "ChairTrigger", "ChairConfig");
            chair.transform.SetParent(restaurant.transform);
            var config = chair.GetComponent<ChairConfig>();
            chair.GetComponent<ChairTrigger>().chairConfig = config;
            EngineHost.LeaveEmpty(chair.GetComponent<ChairTrigger>(), "detectedPlayer");
            // Makes a named child of the chair and sets its world position, not its local one. For
            // example, Seat at (-40, 0, 31) sits one unit past the chair's spot at (-40, 0, 30).
            Transform Point(string name, Vector3 at) { var t = Child(chair, name).transform; t.position = at; return t; }
            config.chairMoveTragetPoint = Point("Seat", new Vector3(-40, 0, 31));
            config.foodTarget = Point("Table", new Vector3(-40, 0.8f, 32));
            config.waiterTarget = Point("WaiterStand", new Vector3(-39, 0, 32));

            var waiter = Child(restaurant, "Waiter", "PhotonView");
            waiter.transform.position = new Vector3(-40, 0, 38);
            // A fixed view ID, so every client's copy of this scene names the same waiter view.
            waiter.GetComponent<PhotonView>().ViewID = 1;
            config.waiter = waiter.AddComponent<WaiterInteractor>();
            config.waiter.thisAnimator = waiter.AddComponent<Animator>();
            config.waiter.m_CachedAgent = waiter.AddComponent<NavMeshAgent>();
            config.waiter.attachedShop = restaurant.transform;
            config.waiter.randomRadius = new MinMaxRange { min = -4, max = 4 };
            config.waiter.randomTimeout = new MinMaxRange { min = 5, max = 10 };

            var gameplay = Object.FindObjectOfType<GameplayView>(true);
            // Inside this helper, Button in AddComponent<Button> still names the UnityEngine.UI
            // type, because a type argument is looked up as a type and not as this local method.
            GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction click)
            {
                var go = Child(parent, name);
                go.AddComponent<Button>().onClick.AddListener(click);
                return go;
            }
            var sit = Button(gameplay.gameObject, "sitButton", gameplay.OnSitButton);
            var stand = Button(gameplay.gameObject, "standUpFromChairButton", gameplay.OnStandUpFromChair);
            // The call-waiter button is a child of the stand-up button, so it is hidden and shown
            // along with it.
            Button(stand, "CallWaiterButton", gameplay.OnCallWaiter);
            sit.SetActive(false);
            stand.SetActive(false);
            // Set finds GameplayView under the object and writes the field by reflection, whether
            // it is public or not.
            Set(gameplay.gameObject, "GameplayView", "sitButton", sit);
            Set(gameplay.gameObject, "GameplayView", "standUpFromChairButton", stand);

            var ui = Object.FindObjectOfType<InGameUIManager>(true);
            ui.restaurantItemPacks = Resources.Load<RestaurantConfig>("City/RestaurantItems");
            // Every item of every pack gets the prefab whose resource path is its itemName. A name
            // with no such resource leaves itemPrefab null.
            foreach (var item in ui.restaurantItemPacks.restaurantItemPacks.SelectMany(p => p.items)) item.itemPrefab = Resources.Load<GameObject>(item.itemName);
            var menu = ui.GetComponentInChildren<RestaurantView>(true);
            menu.packId = "Restaurant";
            Set(menu.gameObject, "RestaurantView", "itemPrefab", Resources.Load<GameObject>("City/RestaurantUIItem"));
            var selection = Child(menu.gameObject, "restaurantSelectionView", "RestaurantSelectedItemView");
            selection.SetActive(false);
            Tweens(selection);
            menu.selectionOptionView = selection.GetComponent<RestaurantSelectedItemView>();
        }
    }
}
