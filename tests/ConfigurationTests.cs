using QUAREFEN.Funkspiel.Model;
using Xunit;

namespace QUAREFEN.Funkspiel.Tests
{
#pragma warning disable 612
    /// <summary>
    /// Empties the configuration slot that Configuration and LoginConfiguration share, so the next read loads the file again.
    /// </summary>
    internal class ConfigurationFile : Configuration
    {
        private ConfigurationFile()
        {
        }

        public static void Reload()
        {
            Instance = null;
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
                Configuration.AutoSave = true;
            }
        }
    }
#pragma warning restore 612
}
