/*
 * Turns a lyrics document written as nested XML elements named O, S, N, A and B, each tagged with
 * an "n" attribute, into a JSON object. That object holds title data and lines of timed words made
 * of colored characters. ConvertFormatFromString(string) does all the parsing and returns either
 * the JSON text or the sentinel "-1" when the XML cannot be loaded. The file-based and
 * string-based overloads call it, check for "-1" with the EqualsIgnoreCase extension, and only
 * then overwrite the output file. Problems are reported through the Unity log rather than thrown
 * to the caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class LyricsConverter : MonoBehaviour
    {
        /// <summary>
        /// Reads the whole input file, converts it and writes the JSON to jsonFilePath; a missing
        /// input file or a "-1" result logs an error and leaves the output file untouched.
        /// </summary>
        public static void ConvertFormatFromFile( string xmlFilePath, string jsonFilePath )
        {
            if (!File.Exists(xmlFilePath))
            {
                Debug.LogError("LyricsConverter: Input file not found. Path specified is " + xmlFilePath);
                return;
            }

            var streamReader = new StreamReader(xmlFilePath);
            string xmlStringContent = streamReader.ReadToEnd();

            string lyricsContentString = ConvertFormatFromString( xmlStringContent );

            // "-1" is the only failure signal from the converter; any other string is written out,
            // including "{}" for a document with no recognized sections.
            if( lyricsContentString.EqualsIgnoreCase("-1") )
            {
                Debug.LogError("LyricsConverter: Error in format of input file. Path specified is " + xmlFilePath);
                return;
            }

            // The false argument opens the file for overwrite, so an existing JSON file is
            // replaced rather than appended to.
            StreamWriter streamWriter = new StreamWriter(jsonFilePath, false);
            streamWriter.Write(lyricsContentString);
            streamWriter.Close();

            Debug.Log("Finished writing to new lyrics file, at " + DateTime.Now);
        }

        /// <summary>
        /// Does the same as the file overload but takes the XML text directly, so it has no
        /// existence check and its only early exit is a load failure.
        /// </summary>
        public static void ConvertFormatFromString( string xmlString, string jsonFilePath )
        {
            string lyricsContentString = ConvertFormatFromString(xmlString);

            if (lyricsContentString.EqualsIgnoreCase("-1"))
            {
                Debug.LogError("LyricsConverter: Error in format of input string.");
                return;
            }

            StreamWriter streamWriter = new StreamWriter(jsonFilePath, false);
            streamWriter.Write(lyricsContentString);
            streamWriter.Close();

            Debug.Log("Finished writing to new lyrics file, at " + DateTime.Now);
        }

        /// <summary>
        /// Builds nested dictionaries and lists that mirror the XML and serializes them with
        /// Json.NET. The output has optional "titletext" and "titlecolor" keys plus "lyrics", a
        /// list of lines; each line may have "highlight", "indent" and "words". Each word may carry
        /// "start", "end", "italic" and "chars", and each char may carry "char" and "color". A key
        /// appears only when its matching element exists.
        /// </summary>
        public static string ConvertFormatFromString( string xmlString )
        {
            var xmlDoc = new XmlDocument();
            // With the resolver cleared, loading does not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(xmlString);

            }
            catch (SystemException exception)
            {
                Debug.LogError("LyricsConverter: Error with input content: " + exception.ToString());
                // XmlException derives from SystemException, so malformed XML lands here and
                // yields the "-1" sentinel.
                return "-1";
            }


            Dictionary<string, object> lyricsContent = new Dictionary<string, object>();


            // Grab meta information, if any
            XmlNode metaElement = xmlDoc.DocumentElement.SelectSingleNode("O");
            // SelectSingleNode returns only the first child named O, so the meta block is read
            // only when it is that first O and its n attribute equals "meta", ignoring case.
            if( metaElement != null 
                && metaElement.Attributes != null 
                && metaElement.Attributes["n"].Value.EqualsIgnoreCase("meta") )
            {
                XmlNode element = metaElement.SelectSingleNode("S");
                if (element != null 
                    && element.Attributes != null 
                    && element.Attributes["n"].Value.EqualsIgnoreCase("title"))
                {
                    // InnerText is stored as-is; the title color also stays a string and is not
                    // parsed.
                    lyricsContent.Add("titletext", element.InnerText);
                }
                element = metaElement.SelectSingleNode("N");
                if (element != null 
                    && element.Attributes != null 
                    && element.Attributes["n"].Value.EqualsIgnoreCase("color"))
                {
                    lyricsContent.Add("titlecolor", element.InnerText);
                }
            }


            // Construct lyrics content
            List<Dictionary<string, object>> lyricsLines = new List<Dictionary<string, object>>();
            // Only the root's first A child is considered, and it must be tagged "lines"; without
            // it the output has no "lyrics" key.
            XmlNode linesElement = xmlDoc.DocumentElement.SelectSingleNode("A");
            if( linesElement != null
                && linesElement.Attributes != null
                && linesElement.Attributes["n"].Value.EqualsIgnoreCase("lines"))
            {

                // Each O child of the lines array becomes one line dictionary, in document order.
                XmlNodeList lines = linesElement.SelectNodes("O");
                for( int i = 0; i < lines.Count; i++ )
                {
                    Dictionary<string, object> lyricLine = new Dictionary<string, object>();

                    // Grab line attribute information
                    XmlNodeList lineInfoElements = lines[i].SelectNodes("B");
                    for( int j = 0; j < lineInfoElements.Count; j++ )
                    {
                        if( lineInfoElements[j].Attributes == null )
                        {
                            continue;
                        }

                        if( lineInfoElements[j].Attributes["n"].Value.EqualsIgnoreCase("highlightAll") )
                        {
                            // Any text other than "false", in any case and including an empty
                            // element, counts as true. Dictionary.Add throws ArgumentException if
                            // one line has two B elements with the same name.
                            lyricLine.Add("highlight", lineInfoElements[j].InnerText.EqualsIgnoreCase("false") ? false : true);
                        }
                        else if( lineInfoElements[j].Attributes["n"].Value.EqualsIgnoreCase("indent") )
                        {
                            lyricLine.Add("indent", lineInfoElements[j].InnerText.EqualsIgnoreCase("false") ? false : true);
                        }
                    }


                    // Grab words information
                    List<Dictionary<string, object>> words = new List<Dictionary<string, object>>();
                    XmlNode wordsElement = lines[i].SelectSingleNode("A");
                    if( wordsElement != null
                        && wordsElement.Attributes != null 
                        && wordsElement.Attributes["n"].Value.EqualsIgnoreCase("words"))
                    {
                        XmlNodeList wordElements = wordsElement.SelectNodes("O");
                        for( int j = 0; j < wordElements.Count; j++ )
                        {
                            Dictionary<string, object> word = new Dictionary<string, object>();

                            // Only N children are scanned for timing and italic data, and names
                            // other than start, end and italic are ignored.
                            XmlNodeList wordInfoElements = wordElements[j].SelectNodes("N");
                            for( int k = 0; k < wordInfoElements.Count; k++ )
                            {
                                if( wordInfoElements[k].Attributes == null )
                                {
                                    continue;
                                }

                                if( wordInfoElements[k].Attributes["n"].Value.EqualsIgnoreCase("start"))
                                {
                                    float startTime = 0;
                                    // If parsing fails the value stays 0. Parsing uses the invariant
                                    // culture, so a decimal point is expected on every machine.
                                    float.TryParse(wordInfoElements[k].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out startTime);
                                    word.Add("start", startTime);
                                }
                                else if( wordInfoElements[k].Attributes["n"].Value.EqualsIgnoreCase("end"))
                                {
                                    float endTime = 0;
                                    float.TryParse(wordInfoElements[k].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out endTime);
                                    word.Add("end", endTime);
                                }
                                else if( wordInfoElements[k].Attributes["n"].Value.EqualsIgnoreCase("italic"))
                                {
                                    int italicBool = 0;
                                    // Italic is parsed with the current culture and kept as an
                                    // int, so "1" gives 1 while "true" fails to parse and gives 0.
                                    int.TryParse(wordInfoElements[k].InnerText, out italicBool);
                                    word.Add("italic", italicBool);
                                }
                            }


                            // Import all characters' information
                            List<Dictionary<string, object>> chars = new List<Dictionary<string, object>>();
                            // Character data sits under the word's first A child tagged "chars"; a
                            // word without it gets no "chars" key.
                            XmlNode charsElement = wordElements[j].SelectSingleNode("A");
                            if( charsElement != null
                                && charsElement.Attributes != null 
                                && charsElement.Attributes["n"].Value.EqualsIgnoreCase("chars"))
                            {
                                XmlNodeList charElements = charsElement.SelectNodes("O");
                                for( int k = 0; k < charElements.Count; k++ )
                                {
                                    Dictionary<string, object> currentChar = new Dictionary<string, object>();

                                    // Only the first S child and the first N child of each
                                    // character are read, and the color stays the element's raw
                                    // text.
                                    XmlNode element = charElements[k].SelectSingleNode("S");
                                    if( element != null 
                                        && element.Attributes != null 
                                        && element.Attributes["n"].Value.EqualsIgnoreCase("char") )
                                    {
                                        currentChar.Add("char", element.InnerText);
                                    }
                                    element = charElements[k].SelectSingleNode("N");
                                    if( element != null 
                                        && element.Attributes != null 
                                        && element.Attributes["n"].Value.EqualsIgnoreCase("color") )
                                    {
                                        currentChar.Add("color", element.InnerText);
                                    }

                                    // A character is added even when both lookups fail, which
                                    // leaves an empty object in the list; words are treated the
                                    // same way.
                                    chars.Add(currentChar);
                                }

                                word.Add("chars", chars);
                            }

                            words.Add(word);
                        }

                        lyricLine.Add("words", words);
                    }


                    lyricsLines.Add(lyricLine);
                }

                lyricsContent.Add("lyrics", lyricsLines);
            }


            // Json.NET writes the nested dictionaries as JSON objects and the lists as arrays,
            // with the float times as JSON numbers.
            string lyricsContentString = JsonConvert.SerializeObject(lyricsContent);
            Debug.Log( "Finished converting lyrics contents to new format, at " + DateTime.Now );

            return lyricsContentString;
        }
    }


    public static class LyricsExtensions
    {
        /// <summary>
        /// Compares ordinally ignoring case, so "META" matches "meta". stringA must not be null
        /// because Equals is called on it, while a null stringB just yields false.
        /// </summary>
        public static bool EqualsIgnoreCase(this string stringA, string stringB)
        {
            return stringA.Equals(stringB, StringComparison.OrdinalIgnoreCase);
        }
    }
}
