/*
 * Inserts line breaks into a TextMeshPro text once, on the first Update while _hasUpdateText is
 * false, by summing character widths from its text info. When the running width reaches _maxWidth,
 * it walks back to the nearest space, replaces that space with a newline, rebuilds the mesh and
 * restarts the sum after the break. For example, 10 characters of width 10 with a _maxWidth of 100
 * reach the limit at index 9, and a space at index 6 becomes the break.
 */
using TMPro;
using UnityEngine;

namespace CYDAVIK.PA.V3.UI
{
    public class ForceMultiLineText : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _text;

        [SerializeField]
        private float _maxWidth;

        [SerializeField]
        private bool _hasUpdateText;

        private void Update()
        {
            if(!_hasUpdateText)
            {
                var textCharInfoArray = _text.textInfo.characterInfo;

                float totalWidth = 0;
                for (int i = 0; i < textCharInfoArray.Length; i++)
                {
                    float charWidth = (textCharInfoArray[i].bottomRight.x - textCharInfoArray[i].bottomLeft.x);
                    totalWidth += charWidth;
                    if (totalWidth >= _maxWidth)
                    {
                        int potentialLineFeedIndex = FindLeadingSpace(i);
                        Debug.Log(potentialLineFeedIndex);
                        if (potentialLineFeedIndex > 0 && potentialLineFeedIndex < textCharInfoArray.Length)
                        {
                            _text.text = _text.text.Remove(potentialLineFeedIndex, 1);
                            _text.text = _text.text.Insert(potentialLineFeedIndex, "\n");
                            _text.ForceMeshUpdate();
                            totalWidth = 0;
                            i = potentialLineFeedIndex;
                        }
                    }
                }
                _hasUpdateText = true;
            }

        }

        /// <summary>
        /// Returns 0 when no space is found before index, which the caller treats as no break.
        /// </summary>
        private int FindLeadingSpace(int index)
        {
            var textInfo = _text.textInfo;
            var counter = index;
            while (counter > 0 && textInfo.characterInfo[counter].character != ' ')
            {
                counter--;
            }
            return counter;
        }
    }
}
