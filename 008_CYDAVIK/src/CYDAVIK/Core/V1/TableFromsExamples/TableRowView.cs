/*
 * A selectable row in a table view: it holds optional UI parts, and clicking it toggles its
 * selection and recolours its text, input field and image. Other rows' selection is cleared first
 * unless TableViewBuilder allows multiple choice.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableRowView : BindedObject
    {
        public bool isSelected { get; set; }

        public Text text { get; set; }

        public Toggle boolUserInput { get; set; }

        public ToggleGroup boolUserInputGroup { get; set; }

        public InputField intUserInput { get; set; }

        public InputField textUserInput { get; set; }

        public Image image { get; set; }

        /// <summary>
        /// Other rows are cleared first and then this row flips, so clicking an already selected
        /// row leaves no row selected.
        /// </summary>
        public void HandleSelectAnswerClick()
        {
            var list = TableViewBuilder.instance.currectAnswers;
            if ( !TableViewBuilder.instance.isMultiChioseAllowed)
            {
                foreach (var answer in list)
                {
                    if (answer != this)
                    {
                        answer.Select(false);
                    }
                }
            }
            this.Select(!isSelected);
        }

        /// <summary>
        /// Name-bound click handler for the row's image button; it only delegates.
        /// </summary>
        public void __binded_handler_button_image()
        {
            HandleSelectAnswerClick();
        }

        /// <summary>
        /// Each UI part is optional and is skipped when unset.
        /// </summary>
        public void Select(bool isSelected)
        {
            this.isSelected = isSelected;

            if (this.text != null)
            {
                this.text.color = (isSelected ? Color.red : Color.white);
            }
            if (this.textUserInput != null)
            {
                // Starts from the field's current block, so any colour not set here, such as
                // pressed or disabled, keeps its existing value.
                ColorBlock colors = this.textUserInput.colors;
                colors.highlightedColor=isSelected?Color.yellow:Color.gray;
                colors.normalColor=isSelected?Color.red: Color.black;
                this.textUserInput.colors=colors;
            }
            if (this.image != null)
            {
                this.image.color = (isSelected ? Color.red : Color.white);
            }
        }
    }
}
