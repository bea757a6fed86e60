/*
 * Generates a random four-digit code, shows it as title-cased words, and collects keypad digits
 * against it. When four digits have been entered, they are compared in order. A match calls
 * Complete(true) on the ParentGatePopUp on the same object; a mismatch clears the input and plays
 * a shake. Show must run before input so that a code exists; ParentGatePopUp.OpenPopup calls it
 * for the code gate type.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// Implements the parent gate code popup as well as its unique functionality.
    /// </summary>
    public class ParentGateCodeController : MonoBehaviour
    {
        /// <summary>
        /// The array index equals the digit value, 0 through 9.
        /// </summary>
        private static readonly string[] m_digitWords = new string[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

        /// <summary>
        /// Returns the title-cased word for the digit. 0-9
        /// </summary>
        /// <param name="inDigit"></param>
        /// <returns></returns>
        private static string GetTranslatedDigitWord(int inDigit)
        {
            // Out-of-range digits log an error and yield null; BuildCode only ever passes 0
            // through 9.
            if (inDigit < 0 || inDigit > 9)
            {
                Debug.LogError("Invalid digit. Cannot convert");
                return null;
            }

            var digitWord = m_digitWords[inDigit];
            // Title-casing uses the current culture, so "seven" becomes "Seven"; the words
            // themselves stay English.
            var translation = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(digitWord);

            return translation;
        }

        private bool m_inputValidated;

        /// <summary>
        /// The array length of 4 sets how many digits are generated, the input cap and the length
        /// that validation requires.
        /// </summary>
        private int[] m_code = new int[4];
        private List<int> m_input = new List<int>();

        public TextMeshProUGUI inputTextObject;
        public TextMeshProUGUI codeTextObject;
        public Animator m_popUpShakeAnimator;

        /// <summary>
        /// Populates the textmeshpro object for the input display with the entered digits...
        /// </summary>
        private void ApplyCodeInput()
        {
            // For example, the input [3, 0, 7] displays as "3 0 7".
            var display = string.Empty;
            for(int i = 0; i < m_input.Count; i++)
            {
                display += m_input[i];

                if (i < m_input.Count - 1)
                {
                    display += " ";
                }
            }

            if (inputTextObject != null)
            {
                inputTextObject.text = display;
            }
        }

        /// <summary>
        /// Generates a random parent gate code.
        /// </summary>
		private void BuildCode()
        {
            // For example, the code [4, 0, 9, 1] displays as "Four, Zero, Nine, One".
            var display = string.Empty;
            for (int i = 0; i < m_code.Length; i++)
            {
                // The integer overload of Random.Range excludes the max, giving digits 0 through
                // 9.
                m_code[i] = UnityEngine.Random.Range(0, 10);
                display += GetTranslatedDigitWord(m_code[i]);

                if (i < m_code.Length - 1)
                {
                    display += ", ";
                }
            }

            if (codeTextObject != null)
            {
                codeTextObject.text = display;
            }
        }

        /// <summary>
        /// Called externally to activate the set of keys, etc...
        /// </summary>
        public void Show()
        {
            m_inputValidated = false;
            m_input.Clear();
            BuildCode();
            ApplyCodeInput();
        }

        /// <summary>
        /// Checks the inputs in sequential order with the generated codes...
        /// </summary>
        /// <returns></returns>
        private bool ValidateInput()
        {
            // A length mismatch fails; otherwise the first differing position fails.
            if(m_input.Count == m_code.Length)
            {
                for(int i = 0; i < m_input.Count; i++)
                {
                    if(m_input[i] != m_code[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        // Parent Gate Code Keypad Logic...

        public void OnClearInput()
        {
            m_input.Clear();
            ApplyCodeInput();
        }

        public void OnNumber(int value)
        {
            // Presses beyond four digits are ignored.
            if(m_input.Count >= m_code.Length)
            {
                return;
            }

            m_input.Add(value);
            ApplyCodeInput();

            if(m_input.Count == m_code.Length)
            {
                m_inputValidated = ValidateInput();
                if(m_inputValidated)
                {
                    // This requires a ParentGatePopUp on the same GameObject.
                    GetComponent<ParentGatePopUp>().Complete(true);
                }
                else
                {
                    // Only the input is cleared; the same code stays until Show runs again.
                    OnClearInput();
                    if(m_popUpShakeAnimator != null)
                    {
                        m_popUpShakeAnimator.Play("Shake");
                    }
                }
            }
        }
    }
}
