/*
 * Checks that settings written through Configuration reach the common configuration file and come
 * back after a reload. ConfigurationFile.Reload drops the cached Configuration instance and, by
 * reflection, the cached LoginConfiguration one, so the next read loads from disk again. Each test
 * writes, reloads and reads, and depends on the reload coming between its write and its read.
 */
using System;
using System.IO;
using System.Reflection;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Model;
using Xunit;

namespace QUAREFEN.Funkspiel.Tests
{
#pragma warning disable 612
    /// <summary>
    /// Empties the instances of Configuration and LoginConfiguration, so the next read loads their files again.
    /// </summary>
    internal class ConfigurationFile : Configuration
    {
        private ConfigurationFile()
        {
        }

        public static void Reload()
        {
            Instance = null;
            // The LoginConfiguration field is private and static, so it is looked up by name and
            // set to null; if no field has that name, GetField gives null and SetValue throws.
            typeof(LoginConfiguration).GetField("_NOTUSE_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public class ConfigurationTests
    {
        public ConfigurationTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void AutoSaveAndSkinAreWrittenToCommonConfigAndReadBack()
        {
            ConfigurationFile.Reload();
            Configuration.AutoSave = false;
            Configuration.DMESkin = "Big-One";

            ConfigurationFile.Reload();
            try
            {
                Assert.False(Configuration.AutoSave);
                Assert.Equal("Big-One", Configuration.DMESkin);
            }
            finally
            {
                // AutoSave is turned on again even when an assertion fails, because it is shared
                // with every other test.
                Configuration.AutoSave = true;
            }
        }

        [Fact]
        public void GeneralSettingsStayInCommonConfigAfterALoginSettingIsRead()
        {
            var skin = Guid.NewGuid().ToString("N");
            ConfigurationFile.Reload();
            // A login setting is read before the general one is written; the reload and the read
            // back then show the skin was stored where Configuration loads it from.
            _ = LoginConfiguration.AutoLogin;
            Configuration.FMSSkin = skin;

            ConfigurationFile.Reload();
            Assert.Equal(skin, Configuration.FMSSkin);
        }

        [Fact]
        public void AMalformedCommonConfigIsReplacedByTheNextSetting()
        {
            var skin = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(ConfigurationBase.ApplicationData);
            // The file is cut off inside an element, so it is not well-formed XML; the assertion
            // after the next reload shows that the following write left a readable file.
            File.WriteAllText(ConfigurationBase.ApplicationData + "\\common.config", "<Configuration><DMESkin>Tablet");
            ConfigurationFile.Reload();
            Configuration.FMSSkin = skin;

            ConfigurationFile.Reload();
            Assert.Equal(skin, Configuration.FMSSkin);
        }
    }
#pragma warning restore 612
}
