using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage: the car on show, its views and panels.</summary>
        static void Garage()
        {
            var ui = Root("GarageUI", "UIManager");
            foreach (var view in new[] { "MainView", "CarSelectionView", "GarageCharacter", "CarPaintManager", "ShowcaseCamera" })
                Child(ui, view, view);
            Social(ui);
        }
    }
}
