/*
 * Reads an XML file and turns its text nodes, taken three at a time as id, begin and end, into
 * notes, then writes them as JSON with Newtonsoft. Start runs one conversion with fixed file
 * names.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Newtonsoft.Json;


public class Converter : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Convert("xmlFile.xml", "jsonFile.json");
    }

    public void Convert(string fileNameInput, string fileNameOutput)
    {
        string xmlFile = File.ReadAllText(@"/Users/devuser/Desktop/piano/" + fileNameInput);
        JsonNoteList jsonNoteList = new JsonNoteList();
        jsonNoteList.notes = new List<JsonNote>();
        // Counts text nodes from 1 to 3 in a cycle; element names are ignored, so only the order
        // of text nodes matters.
        int count = 0;
        JsonNote actualJsonNote = null;
        using (var reader = XmlReader.Create(new StringReader(xmlFile)))
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Text)
                {
                    count++;

                    if (count == 1)
                    {
                        actualJsonNote = new JsonNote();
                        actualJsonNote.id = reader.Value;
                    }
                    else if (count == 2)
                    {
                        // float.Parse throws on non-numeric text, which ends the conversion before
                        // anything is written.
                        actualJsonNote.begin = float.Parse(reader.Value);
                    }
                    else if (count == 3)
                    {
                        actualJsonNote.end = float.Parse(reader.Value);
                        jsonNoteList.notes.Add(actualJsonNote);
                        // A trailing group with fewer than three text nodes is never added.
                        count = 0;
                    }
                }

            }

            // The output keeps the lowercase property names, e.g.
            // {"notes":[{"id":"c4","begin":0.5,"end":1.0}]}.
            string jsonFile = JsonConvert.SerializeObject(jsonNoteList);
            File.WriteAllText(@"/Users/devuser/Desktop/piano/" + fileNameOutput, jsonFile);

        }
    }

    class JsonNoteList
    {
        public List<JsonNote> notes;
    }

    /// <summary>
    /// Nested type, separate from the JsonNote in the SubjectPagesKeyboard namespace.
    /// </summary>
    class JsonNote
    {
        public string id { get; set; }
        public float begin { get; set; }
        public float end { get; set; }
    }

}
