/*
 * Splits the active children of a grid into pages and shows one page at a time, with previous and
 * next buttons to move between them. Start wires both buttons to the handlers by name and builds
 * pages once from the children sorted by UIGrid.SortByName. Reposition activates only the current
 * page's objects, re-lays out the grid and updates the buttons; OnEnable and both handlers call it
 * after changing currentPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    [RequireComponent(typeof (UIGrid))]
    public class PagingList : MonoBehaviour
    {
        [SerializeField]
        private MenuButton nextButton;

        [SerializeField]
        private MenuButton prevButton;

        [SerializeField]
        private bool repositionNow = false;

        [SerializeField]
        private List<List<GameObject>> pages;

        [SerializeField]
        private int currentPage = 0;

        [SerializeField]
        private int listMaxCount = 100;


        private void OnEnable()
        {
            // The Unity object check skips an unassigned or destroyed button; whenever the list is
            // enabled with a usable previous button, it steps back one page.
            if (prevButton && prevButton.State != MenuButton.ButtonState.Inactive)
            {
                this.OnPreviousButtonHandler(this);
            }
        }

        private void Start()
        {
            // The callbacks are bound by function name on this game object, so renaming either
            // handler breaks the wiring without a compile error.
            prevButton.onReleasedEventHandler.Target = this.gameObject;
            prevButton.onReleasedEventHandler.FunctionName = "OnPreviousButtonHandler";
            prevButton.onReleasedEventHandler.IncludeParameter = false;


            nextButton.onReleasedEventHandler.Target = this.gameObject;
            nextButton.onReleasedEventHandler.FunctionName = "OnNextButtonHandler";
            nextButton.onReleasedEventHandler.IncludeParameter = false;


            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i));
            }

            children.Sort(UIGrid.SortByName);

            pages = new List<List<GameObject>>();
            List<GameObject> page = null;
            foreach (Transform transform in children)
            {
                // Children inactive at Start never join a page, and Reposition never touches them.
                if (!transform.gameObject.activeSelf)
                {
                    continue;
                }

                // A page is created only when an item arrives, so no empty page is added, and it
                // closes after listMaxCount items: 250 active children with listMaxCount 100 give
                // pages of 100, 100 and 50.
                if (page == null)
                {
                    page = new List<GameObject>();
                    pages.Add(page);
                }

                page.Add(transform.gameObject);

                if (page.Count >= listMaxCount)
                {
                    page = null;
                }
            }


            Reposition();
        }

        public void Reposition()
        {
            //hide all, show currentPage

            for (int i = 0; i < pages.Count; i++)
            {
                bool itemActive = false;

                if (i == currentPage)
                {
                    itemActive = true;
                }

                foreach (GameObject gameObject in pages[i])
                {
                    IngameGUIManager.SetActive(gameObject, itemActive);
                }
            }

            GetComponent<UIGrid>().Reposition();

            //Toggle buttons visibility

            if (pages.Count < 2)
            {
                IngameGUIManager.SetActive(prevButton.gameObject, false);
                IngameGUIManager.SetActive(nextButton.gameObject, false);
            }
            else
            {
                IngameGUIManager.SetActive(prevButton.gameObject, true);
                IngameGUIManager.SetActive(nextButton.gameObject, true);

                // With 3 pages: page 0 makes previous Inactive, page 1 leaves both Active, page 2
                // makes next Inactive.
                if (currentPage == 0)
                {
                    prevButton.State = MenuButton.ButtonState.Inactive;
                }
                else
                {
                    prevButton.State = MenuButton.ButtonState.Active;
                }

                if (currentPage < pages.Count - 1)
                {
                    nextButton.State = MenuButton.ButtonState.Active;
                }
                else
                {
                    nextButton.State = MenuButton.ButtonState.Inactive;
                }
            }
        }


        private void OnPreviousButtonHandler(MonoBehaviour sender)
        {
            // currentPage is not clamped here; at the first and last page Reposition sets the
            // matching button Inactive.
            currentPage--;

            Reposition();
        }

        private void OnNextButtonHandler(MonoBehaviour sender)
        {
            currentPage++;

            Reposition();
        }
    }
}
