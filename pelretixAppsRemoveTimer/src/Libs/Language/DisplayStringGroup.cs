/*
 * Loads per-language string tables from XML, either an embedded resource or a file, keeps only
 * those whose group matches the id given at construction, and looks one up by locale. Tables stay
 * in load order, which is what decides the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace mu.Libs.Language
{
    //------------------------------------------------------------------------+
    // Class:   DisplayString
    // Purpose: 一つの言語の表示文字列
    //------------------------------------------------------------------------+
    public class DisplayString
    {
        public string Name { get; private set; }
        public string Locale { get; private set; }
        public Dictionary<string, string> Items { get; private set; }

        public DisplayString(XElement xDisplayString)
        {
            Name = xDisplayString.Attribute("name").Value;
            Locale = xDisplayString.Attribute("locale").Value;
            // A missing name, locale or key attribute throws NullReferenceException, and two Items
            // with the same key make ToDictionary throw ArgumentException.
            Items = xDisplayString.Elements("Item").ToDictionary(p => p.Attribute("key").Value, p => p.Value);
        }
    }

    //------------------------------------------------------------------------+
    // Class:   DisplayStringGroup
    // Purpose: 一つのアプリの言語ファイル群。最初に読んだものが既定の言語
    //------------------------------------------------------------------------+
    public class DisplayStringGroup
    {
        private string _groupId;
        private List<DisplayString> _displayStrings = new List<DisplayString>();

        public DisplayStringGroup(string groupId)
        {
            _groupId = groupId;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the loaded list through it.
        /// </summary>
        public DisplayString[] DisplayStringList { get { return _displayStrings.ToArray(); } }

        public void LoadDisplayStringFromEmbeddedResource(string name)
        {
            // GetExecutingAssembly is the assembly holding this class, so the resource name must
            // be one embedded there.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                LoadDisplayString(XElement.Load(stream));
            }
        }

        public void LoadDisplayStringFromFile(string path)
        {
            LoadDisplayString(XElement.Load(path));
        }

        // 一致する言語がなければ既定の言語
        public DisplayString GetDisplayString(string locale)
        {
            // Locales compare case-insensitively, so en-us finds en-US; with nothing loaded, First
            // throws InvalidOperationException.
            return _displayStrings.FirstOrDefault(p => String.Compare(p.Locale, locale, true) == 0) ?? _displayStrings.First();
        }

        // 他のアプリの言語ファイルは読まない
        private void LoadDisplayString(XElement xDisplayString)
        {
            // The group id also compares case-insensitively; a root without a group attribute
            // throws NullReferenceException.
            if (String.Compare(xDisplayString.Attribute("group").Value, _groupId, true) == 0)
            {
                _displayStrings.Add(new DisplayString(xDisplayString));
            }
        }
    }
}
