/*
 * Checks settings and the utilities around them. It covers a full Setting round trip through
 * Utils.Save and Utils.Load, defaults for a broken file, and copying records into the library with
 * diacritics removed and numbered names. It also covers GenerateName with overwrite, the demo
 * licence clock, and language texts by culture. File tests work in a per-test TestFiles folder.
 * LanguageTextsFollowTheCulture changes the global GResource.Culture and puts it back in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Rozhlas.Objects;
using Rozhlas.Resource;
using Xunit;

namespace Rozhlas.Tests
{
    public class SettingTests : IDisposable
    {
        readonly TestFiles m_files = new TestFiles();
        readonly string m_dir;

        public SettingTests() { m_dir = m_files.Path(string.Empty); }

        public void Dispose() { m_files.Dispose(); }

        [Fact]
        public void ExportedSettingsImportTheSame()
        {
            var setting = new Setting()
            {
                MQTTServerUrl = "mqtt.example", MQTTServerPort = 8883, MQTTServerUseTLS = true,
                MQTTServerLogin = "user", MQTTServerPassword = "secret", MQTTServerTopic = "rozhlas",
                PathLibrary = "/lib", ServicePathLibrary = "/service",
            };
            setting.Rings.Enabled = true;
            setting.Rings.Selected = 1;
            // Three day flags with the first and third set load back as Days 5, as asserted below.
            setting.Rings.SetDays(true, false, true);
            var hour = setting.Rings.Modes[1].Hours[2];
            hour.Enabled = true;
            hour.RingBefore = "ring.mp3;00:00:00.000;00:00:00.000;1";
            hour.PlayTimeStart = new TimeSpan(8, 0, 0);
            hour.PlayTimeEnd = new TimeSpan(8, 45, 0);
            setting.CustomWarning1.Name = "Požiar";
            setting.CustomWarning1.FilePath = "fire.mp3;00:00:01.000;00:00:02.000;0.5";
            setting.LinkParams.Equalizer.Values[3] = 12.5;
            var file = Path.Combine(m_dir, "setting.ini");

            // The setting holds ring hours, paths with cut fields, a warning name with diacritics
            // and equalizer values, so the round trip covers nested objects and non-ASCII text.
            Utils.Save(file, setting);
            var loaded = Utils.Load<Setting>(file);

            Assert.Equal(("mqtt.example", 8883, true, "user", "secret", "rozhlas"),
                (loaded.MQTTServerUrl, loaded.MQTTServerPort, loaded.MQTTServerUseTLS, loaded.MQTTServerLogin, loaded.MQTTServerPassword, loaded.MQTTServerTopic));
            Assert.Equal(("/lib", "/service"), (loaded.PathLibrary, loaded.ServicePathLibrary));
            Assert.Equal((true, 1, 5), (loaded.Rings.Enabled, loaded.Rings.Selected, loaded.Rings.Days));
            var h = loaded.Rings.Modes[1].Hours[2];
            Assert.Equal((true, hour.RingBefore, hour.PlayTimeStart, hour.PlayTimeEnd), (h.Enabled, h.RingBefore, h.PlayTimeStart, h.PlayTimeEnd));
            Assert.Equal(("Požiar", setting.CustomWarning1.FilePath), (loaded.CustomWarning1.Name, loaded.CustomWarning1.FilePath));
            Assert.Equal(setting.LinkParams.Equalizer.Values, loaded.LinkParams.Equalizer.Values);
        }

        [Fact]
        public void BrokenSettingsFileLoadsDefaults()
        {
            var file = Path.Combine(m_dir, "setting.ini");
            // The XML is cut off before its end. Loading must not throw and returns a fresh
            // Setting instead, so the port is the default 1883, not the 8883 in the file.
            File.WriteAllText(file, "<Setting><MQTTServerPort>8883</MQTTServerPort>");

            var loaded = Utils.Load<Setting>(file);

            Assert.Equal(1883, loaded.MQTTServerPort);
        }

        [Fact]
        public void CopyToLibraryStoresTheFileUnderItsNameWithoutDiacritics()
        {
            var source = Path.Combine(m_dir, "record.mp3");
            File.WriteAllText(source, "sound");
            var setting = new Setting() { CopyToLibrary = true, PathLibrary = Path.Combine(m_dir, "lib") };
            // The cut fields travel with the path and must survive the copy.
            var item = source + ";00:00:01.000;00:00:02.000;0.5";

            // The copy goes into ZVUKY under the library, named from "Názov" with its diacritics
            // removed: Nazov.mp3.
            var first = new MessageFile(Utils.CopyLocal(setting, item, false, "Názov"));
            var second = new MessageFile(Utils.CopyLocal(setting, item, false, "Názov"));

            var folder = Path.Combine(m_dir, "lib", "ZVUKY");
            Assert.Equal(Path.Combine(folder, "Nazov.mp3"), first.FilePath);
            Assert.Equal("sound", File.ReadAllText(first.FilePath));
            Assert.Equal((TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), 0.5f), (first.Start, first.End, first.Volume));
            // A second copy under the same name gets _1 instead of overwriting, and the first copy
            // keeps its content.
            Assert.Equal(Path.Combine(folder, "Nazov_1.mp3"), second.FilePath);
            Assert.True(File.Exists(second.FilePath));

            var message = new MessageItem() { FilePath = item };
            // This overload rewrites message.FilePath in place. With the first two names taken, it
            // gets _2.
            Utils.CopyLocal(setting, message, true, "Názov");
            Assert.Equal(Path.Combine(folder, "Nazov_2.mp3"), new MessageFile(message.FilePath).FilePath);
        }

        [Fact]
        public void GenerateNameWithOverWriteKeepsTheExistingName()
        {
            File.WriteAllText(Path.Combine(m_dir, "a.mp3"), "x");

            // With overwrite true, an existing name is returned as it is, with no suffix added.
            Assert.Equal(Path.Combine(m_dir, "a.mp3"), Utils.GenerateName(m_dir, "a.mp3", null, true));
        }

        [Fact]
        public void DemoTimeLeftGoesDownAndNoKeyValidates()
        {
            var licence = new Licence();
            var left = licence.DemoLength;
            Assert.True(licence.IsDemo);
            // A fresh licence starts in demo mode with some time left, at most 30 minutes.
            Assert.True(left > TimeSpan.Zero && left <= TimeSpan.FromMinutes(30));

            Thread.Sleep(50);
            // After 50 ms and this key, the licence is still in demo mode and the time left has
            // gone down.
            licence.ValidateKey("ABCD-1234");

            Assert.True(licence.IsDemo);
            Assert.True(licence.DemoLength < left);
        }

        [Fact]
        public void LanguageTextsFollowTheCulture()
        {
            var culture = GResource.Culture;
            try
            {
                // The invariant texts are kept in slovak, and "cs" must give a different Monday.
                GResource.Culture = CultureInfo.InvariantCulture;
                var slovak = GResource.Monday;
                GResource.Culture = new CultureInfo("cs");
                Assert.NotEqual(slovak, GResource.Monday);
            }
            finally
            {
                // Restoring in finally keeps the changed culture from leaking into other tests,
                // which run one at a time because of the assembly setting.
                GResource.Culture = culture;
            }
            // ID 0 maps to "SK" and ID 1 to "CZ".
            Assert.Equal(("CZ", "SK"), (Utils.LanguageIDToString(1), Utils.LanguageIDToString(0)));
        }
    }
}
