/*
 * Shows or hides one drift customization tab with a scale tween and swaps its two gradients,
 * enabling onGradient when shown and offGradient when hidden. DriftCustomizationView drives three
 * of these so that one is shown at a time.
 */
using UnityEngine;
using Project.Scripts.Utils;
using Photon.Pun;
using UnityEngine.UI.Extensions;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.KingOfSteering2
{
	public class DriftCustomizeTab : MonoBehaviour 
	{
		public UIScaleTween panelTween;
		public UnityEngine.UI.Extensions.Gradient onGradient;
		public UnityEngine.UI.Extensions.Gradient offGradient;

		public void ShowView()
		{
			gameObject.SetActive(true);
			panelTween.AnimatePanelIn();
			onGradient.enabled = true;
			offGradient.enabled = false;
		}

		public void HideView()
		{
			panelTween.AnimatePanelOut();
			onGradient.enabled = false;
			offGradient.enabled = true;
		}

		public void OnClose()
		{
			HideView();
		}
	}
}
