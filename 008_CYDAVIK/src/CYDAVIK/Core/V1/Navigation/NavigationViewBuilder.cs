/*
 * Rebuilds the navigation screen when a ShowNavigationDocumentStateOC arrives. The handler reads
 * the state's category buttons, activity buttons and page position. It instantiates button prefabs
 * under container at grid positions derived from each button's row and column, then toggles the
 * page arrows. Prefabs and scene objects come from serialized fields set in the Inspector.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Navigation
{
    public class NavigationViewBuilder : ViewBuilder, IMonoListener<ShowNavigationDocumentStateOC>
    {
        /// <summary>
        /// Indexed by category row: a button takes the entry at its row, from
        /// categoryButtonsSelectedPrefabs when selected, so both lists need an entry for every row
        /// in use.
        /// </summary>
        [SerializeField] private List<GameObject> categoryButtonsPrefabs;

        [SerializeField] private List<GameObject> categoryButtonsSelectedPrefabs;

        [SerializeField] private GameObject activityButtonPrefabs;

        [SerializeField] private GameObject circleButtonPagePrefabs;

        [SerializeField] private GameObject circleButtonPageCurrentPrefabs;

        [SerializeField] private GameObject arrowLeft;

        [SerializeField] private GameObject arrowRight;

        [SerializeField] private GameObject container;

        /// <summary>
        /// Runs each builder in a fixed order and returns 0.
        /// </summary>
        public float HandleOC(ShowNavigationDocumentStateOC command)
        {
            var documentState = command.documentState;
            BuildHeader(documentState.headerId);
            BuildCategoryButtons(documentState.categoryButtonNames, documentState.selectedCategoryButtonIndexes);
            BuildActivtyButtons(documentState.activityButtons);
            BuildPageButtons(documentState.currentPageIndex, documentState.pageCount);
            AdjustArrow(documentState.currentPageIndex, documentState.pageCount);
            return 0f;
        }

        private void BuildHeader(int headerId)
        {
            
        }

        private void BuildCategoryButtons(List<CatedoryNavigationButton> categoryButtonNames, List<int> selectedCategoryButtonIndexes)
        {
            var spXBase = 35;
            var spYBase = 170;
            foreach (var categoryButton in categoryButtonNames)
            {
                // selectedCategoryButtonIndexes holds one selected column per row; a button is
                // selected when its col equals the value stored for its row.
                var isSelected = selectedCategoryButtonIndexes[categoryButton.row] == categoryButton.col;
                var prefab = isSelected ? categoryButtonsSelectedPrefabs[categoryButton.row] : categoryButtonsPrefabs[categoryButton.row];
                var newButton = GameObject.Instantiate(prefab);
                newButton.transform.SetParent(container.transform);
                // Columns are spaced by spYBase (170) along x and rows by spXBase (35) downward
                // along y; e.g. row 1, col 2 lands at (340, -35, 0).
                newButton.transform.localPosition = new Vector3(categoryButton.col * spYBase, -categoryButton.row * spXBase, 0f);
                var buttonView = newButton.GetComponent<CategoryButtonView>();
                
                // Only buttons whose prefab carries a CategoryButtonView are bound to their model
                // object.
                if (buttonView != null)
                {
                    buttonView.InitViewByModelObject(categoryButton);
                }
            }
        }

        private void BuildActivtyButtons(List<ActivityNavigationButton> activityButtons)
        {
            var spXBase = 170;
            var spYBase = 170;
            foreach (var activityButton in activityButtons)
            {
                var newButton = GameObject.Instantiate(activityButtonPrefabs);
                newButton.transform.SetParent(container.transform);
                // Both axes use 170 and rows grow upward here; e.g. row 1, col 2 lands at (340,
                // 170, 0). The prefab must carry an ActivityButtonView, since the component is
                // used without a null check.
                newButton.transform.localPosition = new Vector3(activityButton.col * spYBase, activityButton.row * spXBase, 0f);
                var buttonView = newButton.GetComponent<ActivityButtonView>();
                buttonView.InitViewByModelObject(activityButton);
            }
        }

        private void BuildPageButtons(int currentPageNumber, int maxPageNumber)
        {
        }

        private void AdjustArrow(int currentPageIndex, int maxPageNumber)
        {
            // The left arrow hides only on page 0 and the right arrow on the last page. With 3
            // pages, index 0 shows only the right arrow and index 2 only the left; with 1 page
            // both hide.
            arrowLeft.SetActive(currentPageIndex != 0);
            arrowRight.SetActive(currentPageIndex < maxPageNumber -1);
        }
    }
}
