/*
 * Keeps one hidden Lang instance holding the loaded display-string group and the current
 * selection, and exposes it through static members. Load must run first, since every other member
 * dereferences that instance; Load also replaces it, so handlers added before a reload are no
 * longer called.
 */
using System;
using System.IO;
using System.Reflection;
using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
    //------------------------------------------------------------------------+
    // Class:   Lang
    // Purpose: 言語モジュール
    //------------------------------------------------------------------------+
    class Lang
    {
        #region static field
        private DisplayStringGroup _dsGroup;
        private DisplayString _ds;
        private static Lang _Lang;
        #endregion

        #region static method
        private Lang()
        {
        }

        public static void Load()
        {
            var group = new DisplayStringGroup("2E995669-C7C8-454F-B8C3-F9489024DE0D");
            // default.xml
            group.LoadDisplayStringFromEmbeddedResource("mu.Apps.RemoveTimer.Languages.default.xml");

            //  *.xml
            foreach( string file in Directory.EnumerateFiles(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Languages"), "*.xml", SearchOption.TopDirectoryOnly) )
            {
                // Every top-level XML file in the Languages folder beside the entry assembly is
                // added after the embedded default; a missing folder makes EnumerateFiles throw.
                group.LoadDisplayStringFromFile(file);
            }

            _Lang = new Lang();
            _Lang._ds = group.GetDisplayString("");
            _Lang._dsGroup = group;
        }

        // プロパティ
        public static DisplayString CurrentDisplayString { get { return _Lang._ds; } }
        public static DisplayString[] DisplayStringList { get { return _Lang._dsGroup.DisplayStringList; } }

        // イベント
        private event EventHandler<EventArgs> _displayStringChanged;
        /// <summary>
        /// Handlers are stored on the instance, so subscribing before Load throws
        /// NullReferenceException.
        /// </summary>
        public static event EventHandler<EventArgs> DisplayStringChanged
        {
            add { _Lang._displayStringChanged += value; }
            remove { _Lang._displayStringChanged -= value; }
        }

        public static void ChangeDisplayString(string locale)
        {
            _Lang._ds = _Lang._dsGroup.GetDisplayString(locale);
            if(_Lang._displayStringChanged != null)
            {
                // Raised with null sender and null args, so handlers must read the new strings
                // from CurrentDisplayString.
                _Lang._displayStringChanged.Invoke(null, null);
            }
        }
        #endregion
    }
}
