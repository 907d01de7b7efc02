/*
 * Tests that start the program through Program.Start, or construct MainForm directly in an
 * operation mode, then read and change the form's designer controls by reflection. The constructor
 * points XDG_CONFIG_HOME at a new temporary folder before any test body runs, so each test begins
 * with no saved settings and cannot see another test's. Dispose restores the variable, puts back
 * the LengthUnits.AvailableUnits array captured at construction, and deletes the folder. The
 * helpers Control, Get and Set find a designer field by name, then a property on the control it
 * holds, and fail the test if the field is absent.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Welretix.ElementData;
using Path = System.IO.Path;
using Xunit;

namespace Welretix.Tests
{
    // The program as it starts: Program.Start builds the main form with the user's settings, which
    // are kept in a folder of the user's application data (here a new folder for each test, named
    // by XDG_CONFIG_HOME, which mono reads for that folder). The forms show on the test display.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// The folder name carries a new GUID in "N" form (32 hex digits, no hyphens), so repeated
        /// or parallel runs never share a settings folder.
        /// </summary>
        private readonly string _configHome = Path.Combine(Path.GetTempPath(), "welretix-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor changes it. It is null when the variable was unset, and
        /// setting null back in Dispose removes the variable again.
        /// </summary>
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// Captured because a test may replace the static list of units; Dispose puts this array
        /// back for the next test.
        /// </summary>
        private readonly LengthUnits[] _available = LengthUnits.AvailableUnits;

        public ProgramTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            LengthUnits.AvailableUnits = _available;
            // The folder exists only if a test wrote settings into it; the recursive delete
            // removes everything beneath it.
            if (Directory.Exists(_configHome))
                Directory.Delete(_configHome, true);
        }

        // A control of the form by its designer name.
        private static T Control<T>(MainForm form, string name)
        {
            // Looks up instance fields only, public or not; a missing field fails the test through
            // Assert.NotNull rather than a cast error.
            FieldInfo field = typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            Assert.NotNull(field);
            return (T)field.GetValue(form);
        }

        private static T Get<T>(MainForm form, string name, string property)
        {
            object control = Control<object>(form, name);
            // The property is found on the control's runtime type, so the same helper serves
            // WinForms controls and ribbon items alike. A property name that does not exist makes
            // GetProperty return null and the call throw, not assert.
            return (T)control.GetType().GetProperty(property).GetValue(control, null);
        }

        private static void Set(MainForm form, string name, string property, object value)
        {
            object control = Control<object>(form, name);
            // The value goes through the property's setter, so the control reacts as it does to
            // any change of that property.
            control.GetType().GetProperty(property).SetValue(control, value, null);
        }

        private static bool Enabled(MainForm form, string name)
        {
            return Get<bool>(form, name, "Enabled");
        }

        private static bool Visible(MainForm form, string name)
        {
            return Get<bool>(form, name, "Visible");
        }

        [Fact]
        public void ProgramStartsWithTheMainWindowAndNoDocument()
        {
            // An empty argument list opens no file, which is why MainFormData must be null below.
            using (MainForm form = Program.Start(new string[0]))
            {
                form.Show();
                // DoEvents lets the messages queued by Show be handled before Visible and the
                // controls' states are read.
                Application.DoEvents();

                Assert.True(form.Visible);
                Assert.Equal("WelreTix", form.Text);
                Assert.Null(form.MainFormData);
                foreach (string tool in new[] { "buttonPathTool", "buttonAreaTool", "buttonSingleLineTool", "buttonSelectTool", "buttonCalibrationTool" })
                    Assert.False(Enabled(form, tool), tool);
                Assert.False(Enabled(form, "buttonSave"));
                Assert.True(Visible(form, "topRulerControl") && Visible(form, "leftRulerControl"));
                Assert.True(Visible(form, "barPages") && Visible(form, "barSummary"));
                form.Close();
            }
            // Closing keeps the window's layout for the next start.
            Assert.True(File.Exists(Program.SettingsFile));
        }

        [Fact]
        public void OptionChangedInTheRibbonSurvivesARestart()
        {
            using (MainForm form = Program.Start(new string[0]))
            {
                // The fresh settings folder means the default applies: grid off.
                Assert.False(Get<bool>(form, "chkShowGrid", "Checked"));
                Set(form, "chkShowGrid", "Checked", true);
                Set(form, "chkShowRulers", "Checked", false);
            }

            // The first form was only disposed, never closed, so what this second start reads must
            // already have been written by then.
            using (MainForm form = Program.Start(new string[0]))
            {
                Assert.True(Program.ConfigSettings.ShowGrid);
                Assert.True(Get<bool>(form, "chkShowGrid", "Checked"));
                // The rulers' own setting, not that of the measurement lines.
                Assert.False(Get<bool>(form, "chkShowRulers", "Checked"));
                Assert.False(Program.ConfigSettings.ShowRulers);
                Assert.True(Program.ConfigSettings.showMeasurmentLines);
            }
        }

        [Fact]
        public void DamagedSettingsFileGivesTheDefaults()
        {
            // The settings folder does not exist yet in the new config home, so it is made first.
            Directory.CreateDirectory(Path.GetDirectoryName(Program.SettingsFile));
            // An unterminated XML document; Start must fall back to the defaults, grid off and
            // rulers on, rather than fail.
            File.WriteAllText(Program.SettingsFile, "<AppSettings><ShowGrid>");
            using (MainForm form = Program.Start(new string[0]))
            {
                Assert.False(Program.ConfigSettings.ShowGrid);
                Assert.True(Program.ConfigSettings.ShowRulers);
            }
        }

        [Fact]
        public void PrintModeHidesTheDrawingTools()
        {
            // Constructed directly, without Program.Start, so the operation mode alone decides
            // what is shown.
            using (MainForm form = new MainForm(eOperationMode.Print))
            {
                foreach (string tool in new[] { "buttonPathTool", "buttonAreaTool", "buttonSingleLineTool", "buttonItemCount", "buttonAnnotationTool", "buttonCalibrationTool", "buttonSave" })
                    Assert.False(Visible(form, tool), tool);
                Assert.True(Visible(form, "buttonSelectTool"));
                // nor the list's Visible column
                Assert.Equal(0, Control<Welretix.UI.ucDimensionsView>(form, "summaryView").SummaryView.Columns["Visible"].Width);
            }
        }

        [Fact]
        public void ExportOnlyModeHidesTheExportButtons()
        {
            using (MainForm form = new MainForm(eOperationMode.ExportOnly))
            {
                foreach (string button in new[] { "buttonRibbonExport", "buttonExportSummary", "buttonItemExportAll", "buttonItemExportVisible", "buttonItemFileExport", "buttonItemExportPDF" })
                    Assert.False(Visible(form, button), button);
                // The drawing tools stay, unlike in print mode; only the export buttons go.
                Assert.True(Visible(form, "buttonPathTool"));
            }
        }
    }
}
