using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Welretix.ElementData;
using Welretix.UI;
using Xunit;
using Path = System.IO.Path;

namespace Welretix.Tests
{
    // A drawing for the job tests: a PDF made with PDFsharp in a folder of its own, the program's
    // main form started as Program starts it (its settings and the native libraries' folders in that
    // folder too), and the user's hands: ribbon buttons, mouse clicks on the pages viewer at page
    // points, answers to the dialogs the program shows modally, and xdotool at the dialogs of the
    // native libraries (other processes).
    internal sealed class TestDrawing : IDisposable
    {
        public static readonly SizeF A4 = new SizeF(842, 595);
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "welretix-drawing-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, string> _oldEnvironment = new Dictionary<string, string>();
        private readonly LengthUnits[] _available = LengthUnits.AvailableUnits;
        private readonly Dictionary<LengthUnits, int> _precision = LengthUnits.ImperialUnits.Concat(LengthUnits.MetricUnits).ToDictionary(u => u, u => u.Precision);
        public MainForm Form;
        // Written (in Helvetica) at the foot of each page of the PDFs made next, when set.
        public string PageText;
        // A dialog that nobody answers (a message the test did not expect, a native library's window)
        // is closed after half a minute, so that the test fails with its text instead of the run hanging.
        private readonly System.Threading.Timer _watchdog;
        private string _unanswered;

        public TestDrawing()
        {
            Directory.CreateDirectory(Folder);
            string[] names = { "XDG_CONFIG_HOME", "WELRETIX_HOME", "WELRETIX_CATEGORY_DIR", "WELRETIX_SERVER_DIR", "WELRETIX_DOWNLOAD_DIR" };
            string[] folders = { "", "", "categories", "server", "downloads" };
            for (int i = 0; i < names.Length; i++)
            {
                _oldEnvironment[names[i]] = Environment.GetEnvironmentVariable(names[i]);
                Environment.SetEnvironmentVariable(names[i], Path.Combine(Folder, folders[i]));
            }
            _watchdog = new System.Threading.Timer(delegate { CloseUnanswered(); }, null, 30000, 10000);
        }

        private void CloseUnanswered()
        {
            Process kill = Process.Start("pkill", "-f WelretixDialogs.exe");
            kill.WaitForExit();
            if (kill.ExitCode == 0)
                _unanswered += "\na window of the native libraries";
            try
            {
                Form.BeginInvoke((Action)delegate
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        _unanswered += "\n" + Texts(dialog);
                        dialog.Close();
                    }
                });
            }
            catch (Exception) { }   // no main form (yet, or any more)
        }

        public void Dispose()
        {
            _watchdog.Dispose();
            if (Form != null)
                Form.Dispose();
            foreach (KeyValuePair<string, string> old in _oldEnvironment)
                Environment.SetEnvironmentVariable(old.Key, old.Value);
            LengthUnits.AvailableUnits = _available;
            LengthUnits.Feet.FractionalDisplay = LengthUnits.Inches.FractionalDisplay = false;
            foreach (KeyValuePair<LengthUnits, int> precision in _precision)
                precision.Key.Precision = precision.Value;
            Directory.Delete(Folder, true);
            Assert.True(_unanswered == null, "left open:" + _unanswered);
        }

        // A PDF of the given pages (width × height in points, A4 landscape by default), each with a
        // frame line, a diagonal, and a line each way through the middle (on A4: y 297.5 and x 421).
        public string MakePdf(string name, string password = null, params SizeF[] pages)
        {
            string path = Path.Combine(Folder, name);
            using (PdfDocument document = new PdfDocument())
            {
                foreach (SizeF size in pages.Length == 0 ? new[] { A4 } : pages)
                {
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(size.Width);
                    page.Height = XUnit.FromPoint(size.Height);
                    using (XGraphics g = XGraphics.FromPdfPage(page))
                    {
                        g.DrawRectangle(XPens.Black, 20, 20, size.Width - 40, size.Height - 40);
                        g.DrawLine(XPens.Black, 20, 20, size.Width - 20, size.Height - 20);
                        g.DrawLine(XPens.Black, 50, size.Height / 2, size.Width - 50, size.Height / 2);
                        g.DrawLine(XPens.Black, size.Width / 2, 50, size.Width / 2, size.Height - 50);
                    }
                    if (PageText != null)
                    {
                        // A standard font (PDFsharp's XFont needs font files).
                        PdfDictionary font = new PdfDictionary(document);
                        font.Elements["/Type"] = new PdfName("/Font");
                        font.Elements["/Subtype"] = new PdfName("/Type1");
                        font.Elements["/BaseFont"] = new PdfName("/Helvetica");
                        document.Internals.AddObject(font);
                        PdfDictionary fonts = new PdfDictionary(document);
                        fonts.Elements["/FS"] = font.Reference;
                        page.Resources.Elements["/Font"] = fonts;
                        page.Contents.AppendContent().CreateStream(System.Text.Encoding.ASCII.GetBytes("BT /FS 12 Tf 60 30 Td (" + PageText + ") Tj ET"));
                    }
                }
                if (password != null)
                {
                    document.SecuritySettings.UserPassword = password;
                    document.SecuritySettings.OwnerPassword = "owner's " + password;   // the user knows only the user password
                }
                document.Save(path);
            }
            return path;
        }

        // Starts the program (in the operation mode given, with the settings Program reads) and opens
        // the file as the user would from the Open dialog (none when the path is null).
        public MainForm Open(string path, eOperationMode mode = eOperationMode.STANDARD)
        {
            if (Form == null)
            {
                Form = Program.Start(new string[0]);
                if (mode != eOperationMode.STANDARD)
                {
                    Form.Dispose();
                    LengthUnits.InitialiseUnitList(mode);
                    Form = new MainForm(mode);
                }
                Form.Size = new Size(1200, 850);
                Form.Show();
                Application.DoEvents();
            }
            if (path != null)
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

        // The control's event `what` (MouseDown, KeyDown, Click...) as the user's action raises it.
        public static void Raise(Control control, string what, EventArgs e)
        {
            typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        private void Mouse(string what, MouseButtons button, PointF at)
        {
            Raise(Viewer, what, new MouseEventArgs(button, what == "MouseMove" ? 0 : 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0));
        }

        // A click (press, release; left unless another button is given) at a client point; a drag
        // when `to` is given.
        public void ClickClient(PointF at, PointF? to = null, MouseButtons button = MouseButtons.Left)
        {
            Mouse("MouseMove", MouseButtons.None, at);
            Mouse("MouseDown", button, at);
            if (to != null)
            {
                Mouse("MouseMove", button, to.Value);
                at = to.Value;
            }
            Mouse("MouseUp", button, at);
        }

        public void Click(double x, double y, int page = 0, MouseButtons button = MouseButtons.Left)
        {
            ClickClient(ClientOf(x, y, page), null, button);
        }

        // A right click at a page point, then the item chosen in the context menu it opens.
        public void ContextMenu(double x, double y, string item)
        {
            PointF at = ClientOf(x, y);
            Mouse("MouseMove", MouseButtons.None, at);
            Mouse("MouseDown", MouseButtons.Right, at);
            Mouse("MouseUp", MouseButtons.Right, at);
            ContextMenuStrip menu = Get<ContextMenuStrip>("_contextMenu");
            Assert.True(menu.Visible, "no context menu");
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            Application.DoEvents();
        }

        public SummaryView List { get { return Get<ucDimensionsView>("summaryView").SummaryView; } }

        // The summary list's rows: value and unit of each measurement.
        public List<string> Rows()
        {
            return List.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text + " " + i.SubItems[3].Text).ToList();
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

        public void SetUnits(LengthUnits units)
        {
            Get<ComboBoxItem>("comboBoxUnits").SelectedItem = units;
            Application.DoEvents();
        }

        // Answers the modal dialogs the action opens (forms satisfying `which`), in turn, with the
        // answers given, from a timer that ticks in each dialog's message loop; returns their texts.
        // An answer runs after the tick, so that a dialog it opens (a message) is answered in turn,
        // and a dialog is answered again once another has been.
        public static List<string> Answer(Func<Form, bool> which, Action action, params Action<Form>[] answers)
        {
            List<string> seen = new List<string>();
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && which(f) && f != answered.LastOrDefault());
                    if (dialog == null || seen.Count == answers.Length)
                        return;
                    answered.Add(dialog);
                    seen.Add(Texts(dialog));
                    Action<Form> answer = answers[seen.Count - 1];
                    dialog.BeginInvoke((Action)(() => answer(dialog)));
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
            return dialog => All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        // The file dialog's answer: the path typed as the file name, then Save.
        public static Action<Form> SaveAs(string path)
        {
            return dialog =>
            {
                All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ClickButton("Save")(dialog);
            };
        }

        // The control's controls, and theirs, all the way down.
        public static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        // The user clicks elsewhere in the program: the menus open close, as Mono closes them on a
        // click (which also gives the keyboard back to the program's windows).
        public static void CloseMenus()
        {
            typeof(ToolStripManager).GetMethod("FireAppClicked", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Application.DoEvents();
        }

        public static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        // The user at the dialog titled `title` (another process, or a modal form of the program):
        // xdotool waits for it and puts the pointer over it, then the shell commands run ($W the
        // dialog), while `action` (which opens it and waits for it) runs here.
        public static void AtDialog(string title, string commands, Action action)
        {
            string find = "xdotool search --onlyvisible --name '^" + title + "$' 2>/dev/null";
            // A dialog left open (the user's steps failed) is closed, so the test fails and does not hang.
            string script = "for i in $(seq 150); do W=$(" + find + " | head -1); test ${#W} -gt 0 && break; sleep 0.2; done;"
                + " test ${#W} -gt 0 && sleep 0.5 && xdotool mousemove --window $W 20 60 && sleep 0.3 && " + commands
                + "; S=$?; for i in $(seq 50); do " + find + " >/dev/null || exit $S; sleep 0.2; done;"
                + " pkill -f WelretixDialogs.exe; exit 1";
            Process user = Process.Start(new ProcessStartInfo("sh", "-c \"" + script + "\"") { UseShellExecute = false });
            action();
            bool ended = user.WaitForExit(20000);
            if (!ended)
                user.Kill();
            Assert.True(ended && user.ExitCode == 0, "the user at " + title);
        }

        // The Dalvolio program's stand-in (stubs/DalvolioReceiver), started and listening: it prints
        // each measurement it receives on a line, and ends after the number of messages given.
        public static Process StartDalvolio(int messages)
        {
            string receiver = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(TestDrawing).Assembly.Location),
                "../../../../stubs/DalvolioReceiver/dalvolio-receiver"));
            Process dalvolio = Process.Start(new ProcessStartInfo(receiver, "-n " + messages) { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("ready", dalvolio.StandardOutput.ReadLine());
            return dalvolio;
        }
    }
}
