/*
 * Draws coloured rectangles behind TextMeshPro text. Create adds a container that becomes a
 * sibling of the text at the text's own index, so the highlight renders under it. Start forces a
 * mesh update and reads the text's line, word and character geometry. Depending on the mode, it
 * adds one Image for the whole text, one per line, or one per word, each padded by the offset on
 * every side.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Highlight : MonoBehaviour
{
    public enum HighlightMode
    {
        Full,
        Line,
        Word
    }

    private static string CONTAINER_NAME = "HighlightObject";

    public TextMeshProUGUI m_textMesh { get; set; }

    /// <summary>
    /// Transforms of the generated highlight areas, filled in Start.
    /// </summary>
    public List<Transform> m_highLightObjects { get; set; }

    public Vector2 m_Offset { get; set; }

    private HighlightMode m_HighlightMode;


    private Color m_Color;

    /// <summary>
    /// Start reads the fields set here, so they must be assigned before it runs. The text must also
    /// have a parent for the container to join.
    /// </summary>
    public static Highlight Create(TextMeshProUGUI textMesh, HighlightMode mode, Color color, Vector2 offset)
    {

        GameObject container = new GameObject(CONTAINER_NAME);

        container.AddComponent<RectTransform>();
        container.AddComponent<CanvasGroup>();
        Highlight highlight = container.AddComponent<Highlight>();
        highlight.transform.SetParent(textMesh.transform.parent, false);
        // Taking the text's sibling index pushes the text one place later, so the highlight draws
        // first and sits underneath.
        highlight.transform.SetSiblingIndex(textMesh.transform.GetSiblingIndex());
        highlight.transform.localScale = Vector3.one;

        highlight.m_textMesh = textMesh;
        highlight.m_HighlightMode = mode;
        highlight.m_Color = color;
        highlight.m_Offset = offset;
        highlight.m_highLightObjects = new List<Transform>();

        return highlight;

    }

    void Start()
    {

        if (m_HighlightMode == HighlightMode.Full)
        {

            //Refresh info
            m_textMesh.ForceMeshUpdate();

            TMP_TextInfo textInfo = m_textMesh.textInfo;

            //Get first line info
            TMP_LineInfo lineInfo1 = textInfo.lineInfo[0];
            Extents lineExtents1 = lineInfo1.lineExtents;

            RectTransform textRect = m_textMesh.GetComponent<RectTransform>();

            GameObject go = new GameObject("HighlightArea");
            go.transform.SetParent(this.transform, false);
            m_highLightObjects.Add(go.transform);

            RectTransform tet = go.AddComponent<RectTransform>();
            Image im = go.AddComponent<Image>();


            // The preferred size plus the offset on both sides. For example, 200x40 with offset
            // (5,3) gives 210x46.
            Vector2 size = new Vector2(m_textMesh.preferredWidth, m_textMesh.preferredHeight) + m_Offset * 2;
            Vector2 position = new Vector2(textRect.anchoredPosition.x + lineExtents1.min.x - m_Offset.x, textRect.anchoredPosition.y + lineExtents1.max.y + m_Offset.y);

            tet.sizeDelta = size;
            // With a top-left pivot, the offset moves the rectangle left by x and up by y.
            tet.pivot = new Vector2(0, 1);
            tet.anchoredPosition = position;

            im.color = m_Color;
        }

        if (m_HighlightMode == HighlightMode.Line)
        {

            TMP_TextInfo textInfo = m_textMesh.textInfo;

            m_textMesh.ForceMeshUpdate();
            RectTransform textRect = m_textMesh.GetComponent<RectTransform>();

            for (int i = 0; i < textInfo.lineCount; i++)
            {
                TMP_LineInfo lineInfo = textInfo.lineInfo[i];
                Extents lineExtent = lineInfo.lineExtents;

                // For example, extents from (-100,-10) to (80,12) with offset (4,2) give size
                // (188,26). The bottom-left corner is then placed at (-104,-12) from the text's
                // anchored position.
                Vector2 size = new Vector2(-lineExtent.min.x + lineExtent.max.x, -lineExtent.min.y + lineExtent.max.y) + m_Offset * 2;
                Vector2 position = new Vector2(textRect.anchoredPosition.x + lineExtent.min.x - m_Offset.x, textRect.anchoredPosition.y + lineExtent.min.y - m_Offset.y);

                GameObject go = new GameObject("HighlightArea");
                go.transform.SetParent(this.transform, false);
                m_highLightObjects.Add(go.transform);

                RectTransform tet = go.AddComponent<RectTransform>();
                tet.sizeDelta = size;
                tet.pivot = new Vector2(0, 0);
                tet.anchoredPosition = position;

                Image im = go.AddComponent<Image>();
                im.color = m_Color;
            }
        }

        if (m_HighlightMode == HighlightMode.Word)
        {
            TMP_TextInfo textInfo = m_textMesh.textInfo;

            Debug.Log(" number of words: " + textInfo.wordCount);


            m_textMesh.ForceMeshUpdate();
            RectTransform textRect = m_textMesh.GetComponent<RectTransform>();


            // Indexes the global wordInfo array across lines. Each line's words follow the
            // previous line's words, so the counter keeps running between lines.
            int counter = 0;

            for (int i = 0; i < textInfo.lineCount; i++)
            {
                TMP_LineInfo lineInfo2 = textInfo.lineInfo[i];

                Debug.Log(" number of words in the line: " + lineInfo2.wordCount);

                for (int j = 0; j < lineInfo2.wordCount; j++)
                {
                    TMP_WordInfo wi = textInfo.wordInfo[counter];
                    TMP_CharacterInfo characterInfo0 = textInfo.characterInfo[wi.firstCharacterIndex];
                    TMP_CharacterInfo characterInfo1 = textInfo.characterInfo[wi.lastCharacterIndex];

                    Extents lineExtents = lineInfo2.lineExtents;

                    // Width runs from the first character's left edge to the last character's
                    // right edge. Height comes from the line extents, so all words on a line share
                    // one height.
                    Vector2 size = new Vector2(characterInfo1.topRight.x - characterInfo0.topLeft.x, -lineExtents.min.y + lineExtents.max.y) + m_Offset * 2;
                    Vector2 position = new Vector2(textRect.anchoredPosition.x + characterInfo0.topLeft.x - m_Offset.x, textRect.anchoredPosition.y + lineExtents.min.y - m_Offset.y);

                    GameObject go = new GameObject("HighlightArea");
                    go.transform.SetParent(this.transform, false);
                    m_highLightObjects.Add(go.transform);

                    RectTransform tet = go.AddComponent<RectTransform>();
                    tet.sizeDelta = size;
                    tet.pivot = new Vector2(0, 0);
                    tet.anchoredPosition = position;

                    Image im = go.AddComponent<Image>();
                    im.color = m_Color;

                    counter++;
                }
            }
        }

    }

}
