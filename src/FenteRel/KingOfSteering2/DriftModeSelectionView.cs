/*
 * Lets the player pick a drift mode, marking the pick by moving one highlight rect under that
 * mode's entry and storing the index in DataManager. A stored mode of -1 means none has been
 * picked yet, and the back button stays disabled until one is.
 */
using System.Collections.Generic;
using UnityEngine;
using Project.Scripts.Utils;
using Photon.Pun;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.KingOfSteering2
{
	public class DriftModeSelectionView : MonoBehaviour 
	{
		public UIMotionTween panelTween;
		public List<RectTransform> driftModeRects;
		public RectTransform selectionRect; 
		public Button backButton;

		// Other Refs
		public DriftCustomizationView customizeView;

		void OnEnable()
		{
			AdditiveUIManager.instance.topBarView.HidePanel();
		}

		public void ShowView()
		{
			gameObject.SetActive(true);
			if (DataManager.Instance.SelectedDriftMode > -1)
			{
				SetLevels(DataManager.Instance.SelectedDriftMode);
			}
			else
			{
				backButton.interactable = false;
			}
			panelTween.AnimatePanelIn();
		}

		public void HideView()
        {
			panelTween.AnimatePanelOut();
		}

		void SetLevels(int level)
        {
			// level indexes driftModeRects directly, so it must be a valid index into that list.
			RectTransform rect = driftModeRects[level];
			selectionRect.gameObject.SetActive(true);
			selectionRect.SetParent(rect);
			selectionRect.anchoredPosition = Vector3.zero;
			selectionRect.SetSiblingIndex(2); //Above the header btn text
			backButton.interactable = true;
		}

		public void OnClose()
		{
			UIManager.Instance.environmentSelectionView.ShowView();
			HideView();
		}

		public void OnSelectDriftMode(int mode)
		{
			DataManager.Instance.SelectedDriftMode = mode;
			SetLevels(mode);
			backButton.interactable = false;
			// SetLevels re-enabled back, so it is disabled again while the close waits 0.15
			// seconds before returning to environment selection.
			Invoke(nameof(OnClose), 0.15f);
		}

		public void OnSelectCustomizeView()
        {
			customizeView.ShowView();

			// ClassicDrift is the last enum value, 4, so the customized mode is stored as 5, and
			// driftModeRects needs a sixth entry for SetLevels.
			DataManager.Instance.SelectedDriftMode = (int)DriveModeView.DriftDriveMode.ClassicDrift + 1;
			SetLevels(DataManager.Instance.SelectedDriftMode);
		}
	}
}
