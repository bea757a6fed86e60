/*
 * Shows a block of text in a TextMesh and highlights one word at a time by wrapping it in a
 * rich-text colour tag. The text is split into words once in Start. Next, Previous and SkipTo move
 * a word index and a character offset into the current text, then strip or add tags with a regex
 * that starts searching at that offset. Each change rewrites m_text and starts a coroutine that
 * pushes it to the mesh at the end of the frame. When clearing is off, earlier highlights stay in
 * the text, so the offset must count their tag lengths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Audio
{
	[RequireComponent(typeof (TextMesh))]
	public class CaptionText : MonoBehaviour
	{
		[SerializeField]
		private InputField m_gotoIndex;
		
		[SerializeField]
		private Font m_font;
		
		[SerializeField]
		private bool m_clearHighlighting;
		
		[SerializeField, TextArea]
		private string m_text;
		
		[SerializeField]
		private Color m_color;

		private TextMesh m_textMesh;

		private List<string> m_words;
		private int m_indexer;
		/// <summary>
		/// Position in m_text where the search for the current word starts; highlighting and
		/// clearing both search from here, so it must stay in step with m_indexer.
		/// </summary>
		private int m_charIndexer;
		private string m_colorHex = string.Empty;

		private void Awake()
		{
			m_words = new List<string>();
			m_textMesh = GetComponent<TextMesh>();
			m_colorHex = ConvertRgbToHex(m_color);
		}

		private void Start()
		{
			// ShowText reads m_text only after its wait, so both this coroutine and the one
			// HighlightWord starts show the highlighted text.
			StartCoroutine(ShowText());
			m_words = SeparateWordsInTextString();
			HighlightWord(m_indexer);
		}

		private IEnumerator ShowText()
		{
			m_textMesh.font = m_font;
			m_textMesh.fontSize = 20;
			m_textMesh.characterSize = 0.3f;
			m_textMesh.richText = true;
			
			MeshRenderer meshR = GetComponent<MeshRenderer>();
			meshR.material = m_textMesh.font.material;
			
			// m_text is read after this wait, so several calls in one frame all show the latest
			// text.
			yield return new WaitForEndOfFrame();

			m_textMesh.text = m_text;
		}

		private List<string> SeparateWordsInTextString()
		{
			List<string> words = new List<string>();
			List<string> line = new List<string>();
			string[] lines = m_text.Split(new char[]{'\n'});

			for (int i = 0; i < lines.Length; i++)
			{
				line.Clear();
				string[] splitWords = lines[i].Split(new char[]{' '});
				for (int j = 0; j < splitWords.Length; j++)
				{
					// A lone "-" is joined to the next token, so "a - b" yields "a" and "- b";
					// consecutive spaces yield empty words.
					if ((splitWords[j].Length == 1) && (splitWords[j].Contains("-")) && (j + 1 < splitWords.Length))
					{
						splitWords[j + 1] = splitWords[j] + " " + splitWords[j + 1];
						splitWords[j] = splitWords[j + 1];
					}
					else
					{
						line.Add(splitWords[j]);
					}
				}

				words.AddRange(line);
			}

			return words;
		}

		private void HighlightWord(int index)
		{
			// Only reached if no colour tag has been built from m_color yet; a fixed colour tag is
			// used then.
			if (m_colorHex == string.Empty)
			{
				m_colorHex = "<color=#ff0000ff>";
			}

			string closingTag = "</color>";
			string textInsert = m_colorHex + m_words[index] + closingTag;
			Regex regex = new Regex(Regex.Escape(m_words[index]));
			// Replaces only the first match at or after m_charIndexer, so an earlier word with the
			// same spelling is left untouched.
			string processedText = regex.Replace(m_text, textInsert, 1, m_charIndexer);
			m_text = processedText;
			StartCoroutine(ShowText());
		}

		private void ClearHighlighting(int index)
		{
			if (m_colorHex == string.Empty)
			{
				m_colorHex = "<color=#ff0000ff>";
			}

			string closingTag = "</color>";
			string textInsert = m_colorHex + m_words[index] + closingTag;
			Regex regex = new Regex(Regex.Escape(textInsert));
			// Searches for the tagged form of the word from m_charIndexer on, so it must run
			// before the offset moves past that word.
			string processedText = regex.Replace(m_text, m_words[index], 1, m_charIndexer);
			
			m_text = processedText;
			StartCoroutine(ShowText());
		}

		private string ConvertRgbToHex(Color color)
		{
			string colorCode = string.Empty;
			string textColor = "<color=#";
			Color32 colorData = color;
			// Color32 gives each channel as 0-255, and "x2" writes two lowercase hex digits in
			// RGBA order; opaque white gives a 17-character tag ending in ffffffff.
			string hexColor = colorData.r.ToString("x2") + colorData.g.ToString("x2") + colorData.b.ToString("x2") + colorData.a.ToString("x2");
			colorCode = textColor + hexColor + ">";
			return colorCode;
		}

		public void Next()
		{
			if (m_indexer < m_words.Count - 1)
			{
				if(m_clearHighlighting)
                    ClearHighlighting(m_indexer);
				m_indexer++;
				if(m_gotoIndex != null)
                    m_gotoIndex.text = m_indexer.ToString();
				// The offset moves past the previous word and its following separator. Without
				// clearing, that word's opening and closing tags stay in the text, so their
				// lengths are added too.
				m_charIndexer += m_words[m_indexer-1].Length + 1 + ((m_clearHighlighting) ? 0 : m_colorHex.Length + "</color>".Length);
				HighlightWord(m_indexer);
			}
		}

		public void Previous()
		{
			if (m_indexer > 0)
			{
				// The current word's tags are removed in both modes; with clearing off, the
				// previous word still carries its tags, so the offset steps back by its tagged
				// length and it is not highlighted again.
				ClearHighlighting(m_indexer);
				m_charIndexer -= m_words[m_indexer-1].Length + 1 + ((m_clearHighlighting) ? 0 : m_colorHex.Length + "</color>".Length);
				m_indexer--;
				if (m_gotoIndex)
				{
					m_gotoIndex.text = m_indexer.ToString();
				}
                
				if(m_clearHighlighting)
					HighlightWord(m_indexer);
			}
		}

		public void SkipTo(int index)
		{
			// With no words the upper bound is -1 and Clamp returns -1, so the check below skips
			// an empty list.
			index = Mathf.Clamp(index, 0, m_words.Count - 1);
			if (index >= 0 && index < m_words.Count)
			{
				// The old highlight is removed using the old offset, before m_charIndexer is
				// reset.
				ClearHighlighting(m_indexer);
				m_indexer = index;
				m_charIndexer = 0;
				// The offset is the sum of word lengths and separators before index. For "one two
				// three" at index 2 it is 8; tags are not counted.
				List<string> list = new List<string>(index);
				list = m_words.GetRange(0, index);
				foreach (var word in list)
				{
					m_charIndexer += word.Length + 1;
				}

				HighlightWord(m_indexer);
			}
		}

		public void SkipTo(string index)
		{
			// Null passes this check and converts to 0; text that is not a number, or lies outside
			// the Int16 range, throws.
			if (index != string.Empty)
				SkipTo(Convert.ToInt16(index));
		}

		/// <summary>
		///Newest function to initialize the CaptionText with it's corresponding properties
		///</summary>
		
		public void InitializeCaptionText(string text, bool clearHighlighthing, Color color, Font font)
		{
			// Start builds the word list from m_text, so this must run before Start for the new
			// text to be split.
			m_text = text;
			m_clearHighlighting = clearHighlighthing;
			m_color = color;
			m_font = font;
			m_colorHex = ConvertRgbToHex(m_color);
		}
	}
}
