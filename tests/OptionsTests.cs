/*
 * Tests the registry option helpers and person-name display. Values written under a test key must
 * be read back in a fresh AppDomain, missing names must yield the caller's default, and DICOM
 * names must format as asserted.
 */
using System;
using Microsoft.Win32;
using ValdaRix.Utilities;
using Xunit;

namespace ValdaRix.Viewer.Database.Tests
{
    public class OptionsTests
    {
        private const string Key = @"HKEY_CURRENT_USER\Software\ValdaRix\Tests";

        [Fact]
        public void OptionsAreSavedAndReadBackByTheNextProcess()
        {
            Util.SetRegString(Key, "TestString", "text");
            Util.SetRegBool(Key, "TestBool", true);
            Util.SetRegInt32(Key, "TestInt", 42);
            Util.SetRegStringArray(Key, "TestArray", new[] { "a", "b" });
            Util.SetRegByteArray(Key, "TestBytes", new byte[] { 1, 2, 3 });
            // The boolean is stored as the text TRUE, and the integer comes back from the registry
            // as a boxed int.
            Assert.Equal("TRUE", Registry.GetValue(Key, "TestBool", null));
            Assert.Equal(42, Registry.GetValue(Key, "TestInt", null));

            // OptionsDictionary caches its values in a static field, and statics belong to an
            // AppDomain. The new domain therefore loads the registry afresh, just as a later
            // process would.
            AppDomain next = AppDomain.CreateDomain("next", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                next.DoCallBack(ReadOptions);
                // The bool prints as "True" through its ToString, and both arrays are joined with
                // commas.
                Assert.Equal("text True 42 a,b 1,2,3", next.GetData("options"));
            }
            finally
            {
                AppDomain.Unload(next);
            }
        }

        private static void ReadOptions()
        {
            AppDomain.CurrentDomain.SetData("options", String.Format("{0} {1} {2} {3} {4}", Util.GetRegString("TestString", ""), Util.GetRegBool("TestBool", false),
                Util.GetRegInt32("TestInt", 0), String.Join(",", Util.GetRegStringArray("TestArray", null)), String.Join(",", Util.GetRegByteArray("TestBytes", null))));
        }

        [Fact]
        public void MissingOptionGivesTheDefault()
        {
            Assert.Equal("fallback", Util.GetRegString("NoSuchOption", "fallback"));
            Assert.True(Util.GetRegBool("NoSuchOption", true));
            Assert.Equal(7, Util.GetRegInt32("NoSuchOption", 7));
            Assert.Null(Util.GetRegByteArray("NoSuchOption", null));
        }

        [Fact]
        public void PersonNameForDisplay()
        {
            Assert.Equal("Doe, John Q", Formatter.PersonNameForDisplay("Doe^John^Q", false));
            // The trailing empty parts are dropped, so the rest is "John Q" and, given name first,
            // the result is "John Q Doe".
            Assert.Equal("John Q Doe", Formatter.PersonNameForDisplay("Doe^John^Q^^", true));
            Assert.Equal("Doe, Q", Formatter.PersonNameForDisplay("Doe^^Q", false));
            // With an empty family part, only the rest is returned, with no comma.
            Assert.Equal("John", Formatter.PersonNameForDisplay("^John", false));
            Assert.Equal("", Formatter.PersonNameForDisplay(null, true));
        }
    }
}
