/*
 * Checks how DPProperties resolves its paths. RegKey makes its registry key when it is missing.
 * RootPath is the test assembly's folder unless a RootPath registry value overrides it, and the
 * default file and report paths are built on RootPath. DataDir is a folder under the user's
 * Personal folder, made on demand, with Backups inside it.
 */
using System;
using System.IO;
using DiabetesPilot.Data;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests
{
    public class DPPropertiesTests
    {
        [Fact]
        public void PathsFollowTheRegistryOrTheLibraryFolder()
        {
            // With false, a missing key tree doesn't throw, so the test starts with no key whether
            // or not one existed.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Sample Vendor", false);
            using (RegistryKey key = DPProperties.RegKey)
                Assert.NotNull(key);
            Assert.NotNull(Registry.CurrentUser.OpenSubKey("Software\\Sample Vendor\\Diabetes Pilot"));

            // RootPath always ends with a backslash, so the expected folder gets one too.
            string here = Path.GetDirectoryName(typeof(DPPropertiesTests).Assembly.Location) + "\\";
            Assert.Equal(here, DPProperties.RootPath);
            Assert.True(File.Exists(DPProperties.DefaultDataFile));

            string root = Path.Combine(Path.GetTempPath(), "dp-root") + "\\";
            DPProperties.RegKey.SetValue("RootPath", root);
            try
            {
                Assert.Equal(root, DPProperties.RootPath);
                Assert.Equal(root + "default.dpd", DPProperties.DefaultDataFile);
                Assert.Equal(root + "Reports\\", DPProperties.ReportPath);
                Assert.Equal(root + "Reports\\ReportList.xml", DPProperties.ReportListFile);
            }
            finally
            {
                // Removing the override in finally makes later reads fall back to the assembly
                // folder, even if an assert above fails.
                DPProperties.RegKey.DeleteValue("RootPath");
            }

            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Diabetes Pilot Data");
            Assert.Equal(data + "\\", DPProperties.DataDir);
            Assert.True(Directory.Exists(data));
            Assert.Equal(Path.Combine(data + "\\", "Backups"), DPProperties.BackupDir);
        }
    }
}
