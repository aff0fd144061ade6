/*
 * Checks locale lookup on the string tables the app ships: the embedded default plus the XML files
 * copied to the Languages folder of the test output.
 */
using System.IO;
using mu.Libs.Language;
using Xunit;

namespace RemoveTimer.Tests
{
    public class LanguageTests
    {
        static DisplayStringGroup LoadShippedGroup()
        {
            // As Lang.Load does: the embedded default, then the Languages folder beside the program.
            var group = new DisplayStringGroup("2E995669-C7C8-454F-B8C3-F9489024DE0D");
            group.LoadDisplayStringFromEmbeddedResource("mu.Apps.RemoveTimer.Languages.default.xml");
            // Files found here are added after the embedded default, so they never become the
            // fallback.
            foreach (var file in Directory.EnumerateFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Languages"), "*.xml"))
            {
                group.LoadDisplayStringFromFile(file);
            }
            return group;
        }

        [Fact]
        public void EmptyLocaleGivesTheDefaultLanguage()
        {
            // No loaded table has this locale, so the first one loaded, the embedded default, is
            // returned.
            var ds = LoadShippedGroup().GetDisplayString("");
            Assert.Equal("ja-JP", ds.Locale);
            Assert.Equal("削除タイマー", ds.Items["mainWindow_Title"]);
        }

        [Fact]
        public void LocaleOfAShippedFileGivesThatFile()
        {
            var group = LoadShippedGroup();
            var ds = group.GetDisplayString("en-US");
            Assert.Equal("en-US", ds.Locale);
            Assert.Equal("_File", ds.Items["mainWindow_MenuFile"]);
            // DisplayStringList keeps load order, with the embedded table first.
            Assert.Equal(new[] { "日本語", "English" }, System.Array.ConvertAll(group.DisplayStringList, p => p.Name));
        }

        [Fact]
        public void UnknownLocaleFallsBackToTheDefault()
        {
            Assert.Equal("ja-JP", LoadShippedGroup().GetDisplayString("fr-FR").Locale);
        }

        [Fact]
        public void FileOfAnotherGroupIsNotLoaded()
        {
            var group = new DisplayStringGroup("00000000-0000-0000-0000-000000000000");
            group.LoadDisplayStringFromEmbeddedResource("mu.Apps.RemoveTimer.Languages.default.xml");
            // LoadDisplayString drops a root whose group differs from the group id, so the list
            // stays empty.
            Assert.Empty(group.DisplayStringList);
        }
    }
}
