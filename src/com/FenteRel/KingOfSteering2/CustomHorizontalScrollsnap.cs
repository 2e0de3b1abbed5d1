/*
 * Keeps the current page index of a pager whose pages are the children of content; it moves
 * nothing on screen itself. Every page change clamps the index and raises the page-changed event,
 * then the change-end event, with the same value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace com.FenteRel.KingOfSteering2
{
    // One page per child of content; moving to a page reports the new page, then the end of the move.
    public class CustomHorizontalScrollsnap : MonoBehaviour
    {
        public Transform content;
        public int StartingScreen;
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();
        public UnityEvent<int> OnSelectionChangeEndEvent = new UnityEvent<int>();

        private int m_CurrentPage;
        public int CurrentPage { get { return m_CurrentPage; } }

        void Start()
        {
            // Example: a StartingScreen of 5 with 3 children gives page 2. With no children,
            // Max(0, -1) gives 0.
            m_CurrentPage = Mathf.Clamp(StartingScreen, 0, Mathf.Max(0, content.childCount - 1));
        }

        public void ChangePage(int page)
        {
            GoToScreen(page);
        }

        public void GoToScreen(int screenIndex)
        {
            // With no pages, the index stays as it is and neither event fires.
            if (content.childCount == 0)
            {
                return;
            }
            m_CurrentPage = Mathf.Clamp(screenIndex, 0, content.childCount - 1);
            OnSelectionPageChangedEvent.Invoke(m_CurrentPage);
            OnSelectionChangeEndEvent.Invoke(m_CurrentPage);
        }

        public void AddChild(GameObject child)
        {
            child.transform.SetParent(content, false);
        }

        public void RemoveAllChildren(out GameObject[] childrenRemoved)
        {
            childrenRemoved = new GameObject[content.childCount];
            // Walks from the last child down because each SetParent(null) takes a child out of
            // content. Removing the last one leaves the lower indices unchanged.
            for (int i = childrenRemoved.Length - 1; i >= 0; i--)
            {
                childrenRemoved[i] = content.GetChild(i).gameObject;
                childrenRemoved[i].transform.SetParent(null);
            }
            // Resets the page without raising either event.
            m_CurrentPage = 0;
        }
    }
}
