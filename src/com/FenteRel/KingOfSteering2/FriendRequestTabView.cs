/*
 * Lists incoming friend requests in a recycling scroll list sized from PlayerManager's
 * friendRequestList. ShowView activates the tab and rebuilds the list. FriendRequestItem calls
 * RefreshList again after each accept or reject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class FriendRequestTabView : MonoBehaviour
    {
        public LoopScrollRect loopableFriendRequestScrollRect;
        private List<GameObject> friendRequestItemList = new List<GameObject>();


        public void ShowView()
        {
            gameObject.SetActive(true);
            RefreshList();
        }
        public void HideView()
        {
            gameObject.SetActive(false);
        }

        public void RefreshList()
        {
            loopableFriendRequestScrollRect.totalCount = PlayerManager.instance.friendRequestList.Count;
            FillCategory();
        }
        void FillCategory()
        {
            loopableFriendRequestScrollRect.RefreshCells();
            // RefillCells(0) rebuilds the cells starting from entry 0, after RefreshCells and the
            // new total count.
            loopableFriendRequestScrollRect.RefillCells(0);

        }
        void ClearRequestList()
        {
            for (int i = 0; i < friendRequestItemList.Count; i++)
            {
                Destroy(friendRequestItemList[i]);
            }
        }
    }
}
