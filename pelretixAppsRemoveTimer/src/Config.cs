/*
 * Holds the application settings as static properties: Load copies them out of the user settings
 * store, fills in defaults for malformed timer values and applies the saved locale, and Save
 * writes the editable ones back. StartupAtLogin instead reads and writes the per-user Windows Run
 * registry key directly, so it takes effect at once and is not part of Load or Save.
 */
using System;
using System.Linq;
using System.Windows.Media;

namespace pelretix.Apps.RemoveTimer
{
    class Config
    {
        /// <summary>
        /// Null until Load has run.
        /// </summary>
        public static TimerConfig Timer { get; private set; }
        public static Brush TimerNotifyColor1 { get; private set; }
        public static Brush TimerNotifyColor2 { get; private set; }
        /// <summary>
        /// The public setters match what Save persists; the colours, HelpUrl and polling interval
        /// have private setters and are only loaded.
        /// </summary>
        public static int TimerNotifyDays1 { get; set; }
        public static int TimerNotifyDays2 { get; set; }
        public static bool StartTimerOnRegistration { get; set; }
        public static string Locale { get; set; }
        public static string HelpUrl { get; private set; }
        public static int ServicePollingInterval { get; private set; }

        public static bool StartupAtLogin
        {
            get
            {
                try
                {
                    // A missing key makes OpenSubKey return null; the exception that follows is
                    // caught below, so the result is false.
                    using (var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", false))
                    {
                        return regKey.GetValueNames()
                            .Where( v => v == "Lanvotro Remove Timer")
                            .FirstOrDefault() != null;
                    }
                }
                catch
                {
                    return false;
                }
            }

            set
            {
                // No try here, so registry errors reach the caller.
                using (var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (value)
                    {
                        // Stores the current executable path, so moving the executable leaves a
                        // stale entry until this is set again.
                        regKey.SetValue("Lanvotro Remove Timer", 
                                                System.Windows.Forms.Application.ExecutablePath,
                                                Microsoft.Win32.RegistryValueKind.String);
                    }
                    else
                    {
                        // The false argument keeps removal silent when the value is already
                        // absent.
                        regKey.DeleteValue("Lanvotro Remove Timer", false);
                    }
                }
            }
        }

        #region メソッド
        //================================================
        // Microソフトの設定ファイルロード
        //================================================
        public static void Load()
        {
            //----------------------------
            // タイマーコンフィグロード
            //----------------------------
            // 表示設定ファイルロード
            Lang.Load();

            // Timer機能用
            TimerMode mode = (TimerMode)Enum.Parse(typeof(TimerMode), Properties.Settings.Default.DefaultTimerMode);

            DateTime timerDateTime;
            // A value that does not parse gives today's midnight plus 3 days and 12 hours, which
            // is noon three days from now.
            if (!DateTime.TryParse(Properties.Settings.Default.DefaultTimerDateTime, out timerDateTime))
            {
                // フォーマット不正の場合は、3日後のお昼の12時を設定
                timerDateTime = DateTime.Today + new TimeSpan(3, 12, 0, 0);
            }

            // ","区切りで
            int spanDays, spanHour, spanMinute;
            // Expected form is "days,hours,minutes": "1,2,30" gives 1 day, 2 hours and 30 minutes.
            string[] spanValues = Properties.Settings.Default.DefaultTimerSpan.Split(',');

            // Split never returns null, so only the count matters: "1,2" falls back to 3 days 12
            // hours, while three parts that are not integers make Convert.ToInt32 throw out of
            // Load.
            if (spanValues != null && spanValues.Length == 3)
            {
                spanDays = Convert.ToInt32(spanValues[0]);
                spanHour = Convert.ToInt32(spanValues[1]);
                spanMinute = Convert.ToInt32(spanValues[2]);
            }
            else
            {
                spanDays = 3;
                spanHour = 12;
                spanMinute = 0;
            }

            // Built only after every input has a value, so Timer never comes from partial
            // settings.
            Config.Timer = TimerConfig.CreateTimerConfig(mode, timerDateTime, spanDays, spanHour, spanMinute);

            Config.TimerNotifyColor1 = Properties.Settings.Default.TimerNotifyColor1;
            Config.TimerNotifyColor2 = Properties.Settings.Default.TimerNotifyColor2;
            Config.TimerNotifyDays1 = Properties.Settings.Default.TimerNotifyDays1;
            Config.TimerNotifyDays2 = Properties.Settings.Default.TimerNotifyDays2;
            Config.ServicePollingInterval = Properties.Settings.Default.ServicePollingInterval;
            // 起動時にタイマー動作
            Config.StartTimerOnRegistration
                = Properties.Settings.Default.StartTimerOnRegistration;
            // ヘルプ
            Config.HelpUrl
                = Properties.Settings.Default.HelpUrl;
            // 言語設定
            Config.Locale
                = Properties.Settings.Default.Locale;

            // 言語設定変更
            Lang.ChangeDisplayString(Config.Locale);
        }


        //================================================
        // Microソフトの設定ファイルのセーブ
        //================================================
        public static void Save()
        {
            // Timer機能用のプロパティ
            // Default は TimerMode.DateTime で
            // 3日後　正午
            Properties.Settings.Default.DefaultTimerMode = Config.Timer.Mode.ToString();
            // The round-trip format "o" keeps full precision and the DateTime kind, and
            // DateTime.TryParse in Load reads it back.
            Properties.Settings.Default.DefaultTimerDateTime =
                Config.Timer.DateTimeDateTime.ToString("o");
            // Written in the same comma order that Load splits.
            Properties.Settings.Default.DefaultTimerSpan
                = String.Format("{0},{1},{2}", Config.Timer.SpanDays, Config.Timer.SpanHour, Config.Timer.SpanMinute);

            Properties.Settings.Default.TimerNotifyDays1 = Config.TimerNotifyDays1;
            Properties.Settings.Default.TimerNotifyDays2 = Config.TimerNotifyDays2;


            // 起動時にタイマー動作
            Properties.Settings.Default.StartTimerOnRegistration
                = Config.StartTimerOnRegistration;

            // 言語設定
            Properties.Settings.Default.Locale
                = Config.Locale;

            // Nothing reaches disk until this call; the assignments above only change the
            // in-memory settings.
            Properties.Settings.Default.Save();
        }
        #endregion
    }
}
