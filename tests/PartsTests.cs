/*
 * Three groups of tests live here. The first reads update-server answers from XML into
 * AppInstallInfo and InstallerInfo and checks when they count as valid. The second drives the
 * plug-in classes against a temporary folder to check host folder discovery, argument parsing and
 * handing the result back. The third checks the Translator's language list, the culture that a new
 * instance reads back after SaveCulture, and its lookups. PluginTests builds and deletes its
 * folder around each test. The Translator tests always restore the saved culture in a finally
 * block, because that culture is shared across the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.Infrastructure.Common;
using Common.Localizer;
using Common.Plugin.Constants;
using Common.Plugin.Models;
using Common.Plugin.Plugins;
using Common.Update.DataModels;
using Xunit;

namespace Tests
{
    /// <summary>
    /// EncodingHelper.FromXmlString fills the object passed by ref and returns whether the content
    /// could be read, so reading and the IsValid check are asserted separately.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void UpdateServerAnswersAreReadAndCheckedForCompleteness()
        {
            var app = new AppInstallInfo();
            // Every element of the answer is filled, so the validity check that follows succeeds.
            Assert.True(EncodingHelper.FromXmlString(ref app,
                "<AppInstallInfo><Version>2.1.0.100</Version><FrameworkVersion>4.8</FrameworkVersion>" +
                "<DescriptionUrl>d</DescriptionUrl><InstallerInfoUrl>i</InstallerInfoUrl><FrameworkUrl>f</FrameworkUrl>" +
                "<FrameworkFastUrl>ff</FrameworkFastUrl><RedistributablesUrl>r</RedistributablesUrl>" +
                "<RedistributablesFastUrl>rf</RedistributablesFastUrl><DataUrl>a</DataUrl><DataFastUrl>af</DataFastUrl></AppInstallInfo>"));
            Assert.True(app.IsValid());
            Assert.Equal(new Version(2, 1, 0, 100), app.GetVersion());

            var installer = new InstallerInfo();
            Assert.True(EncodingHelper.FromXmlString(ref installer,
                "<InstallerInfo><Version>2.1</Version><InstallerUrl>slow</InstallerUrl><InstallerFastUrl>fast</InstallerFastUrl></InstallerInfo>"));
            Assert.True(installer.IsValid());
            // GetDataUrl(true) picks InstallerFastUrl and GetDataUrl(false) picks InstallerUrl.
            Assert.Equal("fast", installer.GetDataUrl(true));
            Assert.Equal("slow", installer.GetDataUrl(false));

            // An unreachable server gives empty content, and a version that does not parse makes
            // the answer invalid, so the helper asks again next time.
            var empty = new InstallerInfo();
            Assert.False(EncodingHelper.FromXmlString(ref empty, string.Empty));
            // A version text that is not a number is enough to make an answer that was read
            // invalid.
            installer.Version = "two";
            Assert.False(installer.IsValid());
            // Emptying only DataFastUrl also fails IsValid, so an empty fast URL invalidates the
            // answer.
            app.DataFastUrl = string.Empty;
            Assert.False(app.IsValid());
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, and Dispose
    /// removes it recursively with everything the test wrote.
    /// </summary>
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits without hyphens, which keeps each folder
        /// name unique.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "parts-tests-" + Guid.NewGuid().ToString("N"));

        public PluginTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void HostFoldersAreFoundBesideTheSavedApplication()
        {
            var model = new PhotoshopPluginModel();
            var exe = Path.Combine(_folder, "host.exe");
            File.WriteAllText(exe, string.Empty);
            // With no plug-in folder beside the executable, there is no install target.
            Assert.Empty(model.GetPathesToInstallPlugins(exe));

            var oldFilters = Directory.CreateDirectory(Path.Combine(_folder, "Plug-ins", "Filters")).FullName;
            // The returned path is made absolute and stripped of a trailing separator before it is
            // compared with the created directory's FullName.
            Assert.Equal(Path.GetFullPath(model.GetPathesToInstallPlugins(exe).Single()).TrimEnd('/', '\\'), oldFilters);

            // A filter anywhere below the installed-plug-ins folder makes that folder count.
            Assert.Empty(model.GetPathesWithInstalledPlugins(exe));
            File.WriteAllText(Path.Combine(oldFilters, "Sharpen.8bf"), string.Empty);
            // The reported folder is the Plug-ins folder itself, not the Filters subfolder that
            // holds the file.
            Assert.Equal(new[] { Path.Combine(_folder, "Plug-ins") }, model.GetPathesWithInstalledPlugins(exe));

            var required = Directory.CreateDirectory(Path.Combine(_folder, "Required", "Plug-ins", "Filters")).FullName;
            // Once Required/Plug-ins/Filters exists, it becomes the single install target and
            // replaces the older Plug-ins/Filters one.
            Assert.Equal(Path.GetFullPath(model.GetPathesToInstallPlugins(exe).Single()).TrimEnd('/', '\\'), required);
            var sources = PsPlugin.SourceNameLuminarListPluginApp;
            // Given a candidate list holding entries 3 and 1 of the source names, the alias lookup
            // returns entry 1.
            Assert.Equal(sources[1], model.GetSourcePluginNameByAlias(PsPlugin.SourceLuminarPluginTitle, new List<string> { sources[3], sources[1] }));
        }

        [Fact]
        public void HostArgumentsStartPluginModeAndTheResultGoesBackThroughTheContainer()
        {
            var container = Path.Combine(_folder, "import.txt");
            var image = Path.Combine(_folder, "photo.tif");
            File.WriteAllText(container, string.Empty);
            File.WriteAllText(image, string.Empty);
            // After the id argument, each switch is followed by its value, the existing image path
            // stands alone, and -MPPresetID comes last with no value.
            var args = new List<string> { Attributes.PhotoshopIdArgument, "-MPResPath", "result.tif", "-MPImportResPath", container, image, "-MPPresetID" };
            var photoshop = new PhotoshopPlugin();

            // The same arguments are rejected by LightroomPlugin and accepted by PhotoshopPlugin.
            Assert.False(new LightroomPlugin().Initialize(args));
            Assert.True(photoshop.Initialize(args));
            Assert.False(photoshop.IsCanCrop);
            Assert.Equal("result.tif", photoshop.GetResultPath(args));
            // A switch at the end of the list with no value after it yields an empty string.
            Assert.Equal(string.Empty, PluginBase.GetArgumentValue(args, "-MPPresetID"));
            // The start opens the existing files that are no switch's value: the host's image.
            Assert.Equal(new[] { image }, PluginBase.GetImagePaths(args));

            photoshop.ImportImage("out.tif");
            // ImportImage writes the given result path as the whole content of the file named
            // after -MPImportResPath.
            Assert.Equal("out.tif", File.ReadAllText(container));
            // Without the id argument, Initialize refuses a plain image path.
            Assert.False(new PhotoshopPlugin().Initialize(new[] { "image.tif" }));
        }
    }

    public class TranslatorTests
    {
        /// <summary>
        /// The saved culture is read when the translator is made, as at the next start; a fresh
        /// translator stands for that start, and the saved culture is put back afterwards.
        /// </summary>
        [Fact]
        public void GermanIsListedAndTranslatesCodeAndViewTextsAfterTheRestart()
        {
            var german = CultureInfo.GetCultureInfo("de");
            Assert.Contains(german, Translator.Instance.GetCultureInfos());

            var before = Translator.Instance.GetCurrentCulture();
            Translator.Instance.SaveCulture(german);
            try
            {
                // Activator.CreateInstance with nonPublic true calls the non-public constructor,
                // giving a second Translator that reads the saved culture anew while
                // Translator.Instance stays as it was.
                var restarted = (Translator)Activator.CreateInstance(typeof(Translator), true);
                Assert.Equal(german, restarted.GetCurrentCulture());
                Assert.Equal("Die Sprache wird nach einem Neustart des Programms geändert.",
                    restarted.GetString("The language will be changed after you restart the application."));
                Assert.Equal("Bild öffnen", restarted.GetString("Open Image"));
                // A key with no translation comes back unchanged.
                Assert.Equal("No such text", restarted.GetString("No such text"));
            }
            finally
            {
                Translator.Instance.SaveCulture(before);
            }
        }

        /// <summary>
        /// The start screen's captions and the pack-import message write their line breaks as a
        /// two-character escape; it breaks the line whether a table holds the key or not.
        /// </summary>
        [Fact]
        public void TheKeysLineBreakEscapeComesBackAsALineBreakInEnglishAndInGerman()
        {
            var before = Translator.Instance.GetCurrentCulture();
            try
            {
                foreach (var culture in new[] { "en", "de" })
                {
                    Translator.Instance.SaveCulture(CultureInfo.GetCultureInfo(culture));
                    var restarted = (Translator)Activator.CreateInstance(typeof(Translator), true);
                    // In the C# literal, "\\n" is a backslash followed by n, two characters, while
                    // the expected value holds a real newline.
                    Assert.Equal("No such\ntext", restarted.GetString("No such\\ntext"));
                }
            }
            finally
            {
                Translator.Instance.SaveCulture(before);
            }
        }
    }
}
