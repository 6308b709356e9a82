/*
 * Keeps a named table of key-to-string pairs in a dictionary, filled by Load from "string" child
 * nodes or by Add, and written back by Save as a "stringtable" element with one "string" child per
 * pair. GetString returns an empty string for a missing key, and GetStrings copies the keys into a
 * new array.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArcEngine;

namespace ArcEngine.Resources
{
    public class StringTable : ResourceBase
    {
        // storage.
        private Dictionary<string, string> Strings = null;

        #region Construction/Destruction
        /// <summary>
        /// constructor
        /// </summary>
        public StringTable(string name) : base(name)
        {
            Strings = new Dictionary<string, string>();
        }
        #endregion

        #region Public Methods
        public override bool Save(XmlWriter xml)
        {
            if (xml == null)
                return false;

            xml.WriteStartElement("stringtable");
            xml.WriteAttributeString("name", Name);

            foreach (KeyValuePair<string, string> pair in Strings)
            {
                xml.WriteStartElement("string");

                xml.WriteAttributeString( "name", pair.Key );
                // WriteString escapes the value as element text, so Load reads it back unchanged
                // through InnerText.
                xml.WriteString( pair.Value );

                xml.WriteEndElement();
            }
            xml.WriteEndElement();

            return true;
        }

        public override bool Load(XmlNode xml)
        {
            foreach (XmlNode node in xml.ChildNodes)
            {
                // Comments are skipped silently, while any other node that is not "string", text
                // nodes included, is logged as unknown and ignored.
                if (node.NodeType == XmlNodeType.Comment)
                    continue;
                // Lowercasing the name makes "String" or "STRING" count as a string entry too.
                switch (node.Name.ToLower())
                {
                    case "string":
                        {
                            // A later node with the same name overwrites an earlier one, and a
                            // node without a name attribute throws here.
                            Strings[node.Attributes["name"].Value] = node.InnerText;
                        } break;

                    default:
                        {
                            Log.Send(new LogEventArgs(LogLevel.Warning, "StringTable : Unknown node element found \"" + node.Name + "\"", null));
                        } break;
                }
            }
            return true;
        }

        /// <summary>
        /// returns the requested string
        /// </summary>
        /// <returns>Returns an empty string on failure</returns>
        public string GetString(string key)
        {
            if (Strings.ContainsKey(key))
                return Strings[key];
            else
                return "";
        }

        /// <summary>
        /// Adds a string to the string table
        /// </summary>
        public void Add(string key, string value)
        {
            if (key == null)
                return;

            // The indexer adds or replaces, so a repeated key keeps the last value.
            Strings[key] = value;
        }

        /// <summary>
        /// Get all string keys available in the table
        /// </summary>
        /// <returns>An array containing all the keys</returns>
        public string[] GetStrings()
        {
            // The array is sized from Count, and keys come out in the dictionary's enumeration
            // order.
            string[] elements = new string[Strings.Count];

            int i = 0;
            foreach( string key in Strings.Keys )
            {
                elements[ i++ ] = key;
            }

            return elements;
        }
        #endregion
    }
}
