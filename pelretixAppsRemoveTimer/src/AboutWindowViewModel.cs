/*
 * Supplies the about window's bindings: whatever TimerControlViewModel exposes, plus a constant
 * Version string.
 */
using System;
using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
    //------------------------------------------------------------------------+
    // Class:   AboutWindowViewModel
    // Purpose: AboutWindowのビューモデル
    //------------------------------------------------------------------------+
    class AboutWindowViewModel : TimerControlViewModel
    {
        /// <summary>
        /// Fixed literal, not read from assembly metadata, so it changes only when this line is
        /// edited.
        /// </summary>
        public string Version { get { return "ver. 1.0.0"; } }
        #region Constructor

        //------------------------------------------------
        // デフォルトコンストラクタ
        //------------------------------------------------
        public AboutWindowViewModel()
            :base()
        {
        }
        #endregion


    }
}
