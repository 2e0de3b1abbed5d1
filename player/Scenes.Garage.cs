using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage: the car on show, its views and panels.</summary>
        static void Garage()
        {
            Root("CarPaintManager", "CarPaintManager");
            var ui = Root("GarageUI", "UIManager");
            foreach (var view in new[] { "MainView", "CarSelectionView", "GarageCharacter", "ShowcaseCamera" })
                Child(ui, view, view);
            Child(ui, "CarSpawner");
            Set(ui, "UIManager", "carSpawnerParent", Find(ui, "UIManager").transform.Find("CarSpawner"));
        }
    }
}
