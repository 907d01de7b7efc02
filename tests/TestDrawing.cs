using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Welretix.ElementData;
using Welretix.UI;
using Xunit;
using Path = System.IO.Path;

namespace Welretix.Tests
{
    // A drawing for the job tests: a PDF made with PDFsharp in a folder of its own, the program's
    // main form started as Program starts it (its settings in that folder too), and the user's
    // hands: ribbon buttons, mouse clicks on the pages viewer at page points, and answers to the
    // dialogs the program shows modally.
    internal sealed class TestDrawing : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "welretix-drawing-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly LengthUnits[] _available = LengthUnits.AvailableUnits;
        public MainForm Form;

        public TestDrawing()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
        }

        public void Dispose()
        {
            if (Form != null)
                Form.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            LengthUnits.AvailableUnits = _available;
            Directory.Delete(Folder, true);
        }

        // A PDF of the given pages (width × height in points), each with a frame line and a cross.
        public string MakePdf(string name, string password = null, params SizeF[] pages)
        {
            string path = Path.Combine(Folder, name);
            using (PdfDocument document = new PdfDocument())
            {
                foreach (SizeF size in pages.Length == 0 ? new[] { new SizeF(842, 595) } : pages)
                {
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(size.Width);
                    page.Height = XUnit.FromPoint(size.Height);
                    using (XGraphics g = XGraphics.FromPdfPage(page))
                    {
                        g.DrawRectangle(XPens.Black, 20, 20, size.Width - 40, size.Height - 40);
                        g.DrawLine(XPens.Black, 20, 20, size.Width - 20, size.Height - 20);
                    }
                }
                if (password != null)
                    document.SecuritySettings.UserPassword = password;
                document.Save(path);
            }
            return path;
        }

        // Starts the program and opens the file as the user would from the Open dialog.
        public MainForm Open(string path)
        {
            if (Form == null)
            {
                Form = Program.Start(new string[0]);
                Form.Size = new Size(1200, 850);
                Form.Show();
                Application.DoEvents();
            }
            Form.OpenFile(path);
            Application.DoEvents();
            return Form;
        }

        public T Get<T>(string name)
        {
            FieldInfo field = typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)field.GetValue(Form);
        }

        public void Press(string button)
        {
            Get<BaseItem>(button).PerformClick();
            Application.DoEvents();
        }

        public QSPagesViewer Viewer { get { return Get<QSPagesViewer>("pagesViewer"); } }

        public Controller Controller { get { return Form.MainFormData.Controller; } }

        // The client pixel where the page point shows now.
        public PointF ClientOf(double x, double y, int page = 0)
        {
            return Form.MainFormData.TallPdfView.Page2Client(new PagePoint(page, x, y));
        }

        private void Mouse(string what, MouseButtons button, PointF at)
        {
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic);
            raise.Invoke(Viewer, new object[] { new MouseEventArgs(button, what == "MouseMove" ? 0 : 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0) });
            Application.DoEvents();
        }

        // A left click (press, release) at a client point; a drag when `to` is given.
        public void ClickClient(PointF at, PointF? to = null)
        {
            Mouse("MouseMove", MouseButtons.None, at);
            Mouse("MouseDown", MouseButtons.Left, at);
            if (to != null)
            {
                Mouse("MouseMove", MouseButtons.Left, to.Value);
                at = to.Value;
            }
            Mouse("MouseUp", MouseButtons.Left, at);
        }

        public void Click(double x, double y, int page = 0)
        {
            ClickClient(ClientOf(x, y, page));
        }

        // The summary list's rows: value and unit of each measurement.
        public List<string> Rows()
        {
            SummaryView list = Get<ucDimensionsView>("summaryView").Controls.OfType<SummaryView>().Single();
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text + " " + i.SubItems[3].Text).ToList();
        }

        // The rows are the values given, to 1% (a click lands on a whole pixel), with their units.
        public void AssertRows(params string[] expected)
        {
            List<string> rows = Rows();
            Assert.True(rows.Count == expected.Length, string.Join(" | ", rows));
            for (int i = 0; i < rows.Count; i++)
            {
                string[] want = expected[i].Split(' '), got = rows[i].Split(' ');
                Assert.True(want[1] == got[1] && Math.Abs(double.Parse(got[0]) / double.Parse(want[0]) - 1) < 0.01, string.Join(" | ", rows));
            }
        }

        public void SetPageScale(double ratio)
        {
            ComboBoxItem combo = Get<ComboBoxItem>("comboBoxPageScale");
            combo.SelectedItem = combo.Items.Cast<ScaleComboBoxItem>().First(i => i.ActualScaleFactor == ratio);
            Application.DoEvents();
        }

        // Answers the modal dialogs the action opens (forms satisfying `which`), in turn, with the
        // answers given, from a timer that ticks in each dialog's message loop; returns their texts.
        public static List<string> Answer(Func<Form, bool> which, Action action, params Action<Form>[] answers)
        {
            List<string> seen = new List<string>();
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && which(f) && !answered.Contains(f));
                    if (dialog == null || seen.Count == answers.Length)
                        return;
                    answered.Add(dialog);
                    seen.Add(Texts(dialog));
                    answers[seen.Count - 1](dialog);
                };
                timer.Start();
                action();
            }
            return seen;
        }

        // The dialog's caption, labels and message (a message box holds its message in a field).
        private static string Texts(Control control)
        {
            string text = control.Text;
            foreach (FieldInfo field in control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType == typeof(string))
                    text += "\n" + field.GetValue(control);
            foreach (Control child in control.Controls)
                text += "\n" + Texts(child);
            return text;
        }

        public static Action<Form> ClickButton(string text)
        {
            return dialog => FindButton(dialog, text).PerformClick();
        }

        private static Button FindButton(Control control, string text)
        {
            foreach (Control child in control.Controls)
            {
                Button button = child as Button ?? FindButton(child, text);
                if (button != null && button.Text.Replace("&", "") == text)
                    return button;
            }
            return null;
        }

        public static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }
    }
}
