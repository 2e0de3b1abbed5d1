/*
 * Exposes handlers for saving a car colour, changing material or colour, and the paint, materials
 * and preset buttons; every body is empty, so calling them has no effect.
 */
using System.Collections.Generic;
using UnityEngine;


namespace FenteRel.PaintSystem
{
	public class CarPaintView : MonoBehaviour
	{
		private Dictionary<string, object> upgradeData;

		public void SaveCarColorConfig(Color color)
		{

		}

		public void OnChangeMaterial(string materialName)
		{
		}

		public void OnChangeColor(Color color)
		{
        }

		public void OnPaintButton()
		{

		}

        public void OnMaterialsButton()
        {

        }

		public void OnPresetButton()
		{

		}
	}

}
