/*
 * Switches a button panel against map and chat panels: showing the map or chat tweens the other
 * one out and hides this panel, and closing either brings this panel back. In local games the
 * panel animates out as soon as it is enabled.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class TogglePopups : MonoBehaviour
    {
        public UIMotionTween mapMotion;
        public UIMotionTween chatMotion;
        public UIMotionTween thisPanel;


        private void OnEnable()
        {
            if (DataManager.Instance.gameType==DataManager.GameTye.Local)
            {
                thisPanel.AnimatePanelOut();
            }
        }

        public void ShowMap()
        {
            chatMotion.AnimatePanelOut();
            mapMotion.AnimatePanelIn();
            thisPanel.AnimatePanelOut();
        }

        public void HideMap()
        {
            mapMotion.AnimatePanelOut();
            thisPanel.AnimatePanelIn();
        }

        public void ShowChat()
        {
            chatMotion.AnimatePanelIn();
            mapMotion.AnimatePanelOut();
            thisPanel.AnimatePanelOut();
        }


        public void HideChat()
        {
            chatMotion.AnimatePanelOut();
            thisPanel.AnimatePanelIn();
        }
        /// <summary>
        /// Hides the map, the chat and this panel; no voice panel is animated here. HideVoiceChat
        /// brings back only this panel.
        /// </summary>
        public void ShowVoiceChat()
        {
            chatMotion.AnimatePanelOut();
            mapMotion.AnimatePanelOut();
            thisPanel.AnimatePanelOut();
        }

        public void HideVoiceChat()
        {
            thisPanel.AnimatePanelIn();
        }
    }
}
