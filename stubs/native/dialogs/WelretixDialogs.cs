/*
 * Stand-in dialogs for the native stand-ins in stubs/native (not part of any Windows library): the
 * annotation editor (qsAnnEdt), the category-list editor and list-file picker (qsCategories), the
 * drawing picker of the download server (qsFileDownload) and the error report's message (qsRptErr).
 * A library runs
 *   mono WelretixDialogs.exe <mode> <folder> [arguments]
 * and reads the answer from files in <folder>; the file "ok" is written last, and only on OK.
 *   annotation <folder>                 in.rtf -> out.rtf, out.txt, colour.txt (ARGB hex), size.txt
 *   list <folder> <title>               name.txt, in.txt -> name.txt, out.txt (one category a line)
 *   open <folder> <title> <filter>      -> out.txt (the chosen file)
 *   pick <folder> <title> <server>      -> out.txt (the chosen drawing under <server>)
 *   report <folder> <title>             in.txt (an error report in XML, or a plain message), shown
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace WelretixDialogs
{
	static class Program
	{
		static string folder;

		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 2)
				return 2;
			folder = args[1];
			Application.EnableVisualStyles();
			bool ok;
			switch (args[0])
			{
				case "annotation": ok = Annotation(); break;
				case "list": ok = EditList(args[2]); break;
				case "open": ok = OpenFile(args[2], args[3]); break;
				case "pick": ok = PickDrawing(args[2], args[3]); break;
				case "report": ok = ShowReport(args[2]); break;
				default: return 2;
			}
			if (!ok)
				return 1;
			Write("ok", "");
			return 0;
		}

		static string Read(string name)
		{
			string path = Path.Combine(folder, name);
			return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "";
		}

		static void Write(string name, string text)
		{
			File.WriteAllText(Path.Combine(folder, name), text, new UTF8Encoding(false));
		}

		static Form NewForm(string title, int width, int height)
		{
			return new Form { Text = title, ClientSize = new Size(width, height), StartPosition = FormStartPosition.CenterScreen,
				MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = true, TopMost = true };
		}

		static FlowLayoutPanel Buttons(Form f, bool acceptOnEnter)
		{
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "ok" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "cancel" };
			var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			panel.Controls.Add(cancel);
			panel.Controls.Add(ok);
			f.Controls.Add(panel);
			f.CancelButton = cancel;
			if (acceptOnEnter)
				f.AcceptButton = ok;
			return panel;
		}

		// The annotation editor: the note's text with font, size and colour, kept as RTF.
		static bool Annotation()
		{
			Form f = NewForm("Annotation", 520, 320);
			var box = new RichTextBox { Dock = DockStyle.Fill, Name = "text" };
			var tools = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
			var fonts = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, Name = "font" };
			foreach (FontFamily family in FontFamily.Families)
				fonts.Items.Add(family.Name);
			var sizes = new ComboBox { Width = 60, Name = "size" };
			foreach (int s in new[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 36, 48, 72 })
				sizes.Items.Add(s.ToString());
			var colour = new Button { Text = "Colour...", Width = 90, Name = "colour" };
			tools.Controls.AddRange(new Control[] { fonts, sizes, colour });
			f.Controls.Add(box);
			f.Controls.Add(tools);
			Buttons(f, false);

			bool showing = false;
			Action showSelection = () =>
			{
				Font font = box.SelectionFont ?? box.Font;
				showing = true;
				fonts.SelectedItem = font.FontFamily.Name;
				sizes.Text = ((int)Math.Round(font.SizeInPoints)).ToString();
				ShowColour(colour, box.SelectionColor);
				showing = false;
			};
			Action<Func<Font, Font>> applyFont = change =>
			{
				if (showing)
					return;
				if (box.SelectionLength == 0 && box.TextLength > 0 && box.SelectionStart == box.TextLength)
				{
					// Nothing selected at the end of the note: the change is for what is typed next.
					box.SelectionFont = change(box.SelectionFont ?? box.Font);
				}
				else if (box.SelectionLength == 0)
				{
					box.SelectAll();
					box.SelectionFont = change(box.SelectionFont ?? box.Font);
					box.Select(box.TextLength, 0);
				}
				else
				{
					int start = box.SelectionStart, length = box.SelectionLength;
					for (int i = start; i < start + length; i++)
					{
						box.Select(i, 1);
						box.SelectionFont = change(box.SelectionFont ?? box.Font);
					}
					box.Select(start, length);
				}
				box.Focus();
			};
			box.SelectionChanged += (s, e) => showSelection();
			// Mono's RichTextBox leaves a line unpainted when its height changes while typing.
			box.TextChanged += (s, e) => box.Invalidate();
			fonts.SelectionChangeCommitted += (s, e) =>
				applyFont(old => new Font((string)fonts.SelectedItem, old.SizeInPoints, old.Style));
			EventHandler sizeChanged = (s, e) =>
			{
				float size;
				if (float.TryParse(sizes.Text, out size) && size > 0 && size < 1000)
					applyFont(old => new Font(old.FontFamily, size, old.Style));
			};
			sizes.SelectionChangeCommitted += (s, e) => { sizes.Text = (string)sizes.SelectedItem; sizeChanged(s, e); };
			sizes.Leave += sizeChanged;
			sizes.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { sizeChanged(s, e); e.Handled = true; } };
			colour.Click += (s, e) =>
			{
				using (var dialog = new ColorDialog { Color = box.SelectionColor, FullOpen = true })
				{
					if (dialog.ShowDialog(f) != DialogResult.OK)
						return;
					if (box.SelectionLength == 0 && box.SelectionStart < box.TextLength)
					{
						box.SelectAll();
						box.SelectionColor = dialog.Color;
						box.Select(box.TextLength, 0);
					}
					box.SelectionColor = dialog.Color;
					ShowColour(colour, dialog.Color);
					box.Focus();
				}
			};
			f.Shown += (s, e) =>
			{
				// Mono drops the formatting of RTF set before the box is shown.
				string initial = Read("in.rtf");
				if (initial.TrimStart().StartsWith(@"{\rtf"))
				{
					box.Rtf = initial;
					// Its reader adds a line break for the closing \par; it is not part of the note.
					if (box.Text.EndsWith("\n"))
					{
						box.Select(box.TextLength - 1, 1);
						box.SelectedText = "";
					}
				}
				else
				{
					box.Text = initial;
				}
				box.Select(box.TextLength, 0);
				showSelection();
				box.Focus();
			};

			if (f.ShowDialog() != DialogResult.OK)
				return false;

			// The colour is the note's first character's, the size the largest used.
			float largest = 0;
			for (int i = 0; i < box.TextLength; i++)
			{
				box.Select(i, 1);
				if (box.SelectionFont != null)
					largest = Math.Max(largest, box.SelectionFont.SizeInPoints);
			}
			box.Select(0, box.TextLength > 0 ? 1 : 0);
			Color first = box.SelectionColor;
			if (largest == 0)
				largest = (box.SelectionFont ?? box.Font).SizeInPoints;
			Write("out.rtf", box.Rtf);
			Write("out.txt", box.Text);
			Write("colour.txt", first.ToArgb().ToString("X8"));
			Write("size.txt", ((int)Math.Round(largest)).ToString());
			return true;
		}

		static void ShowColour(Button button, Color colour)
		{
			button.BackColor = colour;
			button.ForeColor = colour.GetBrightness() < 0.5f ? Color.White : Color.Black;
		}

		// Edits one category list: its name and its categories, one a line.
		static bool EditList(string title)
		{
			Form f = NewForm(title, 400, 380);
			var name = new TextBox { Dock = DockStyle.Top, Name = "name", Text = Read("name.txt").Trim() };
			var lines = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true,
				ScrollBars = ScrollBars.Vertical, Name = "categories" };
			lines.Text = string.Join(Environment.NewLine, Lines(Read("in.txt")));
			f.Controls.Add(lines);
			f.Controls.Add(new Label { Text = "Categories, one a line:", Dock = DockStyle.Top, Height = 20 });
			f.Controls.Add(name);
			f.Controls.Add(new Label { Text = "List name:", Dock = DockStyle.Top, Height = 20 });
			Buttons(f, false);
			f.FormClosing += (s, e) =>
			{
				string n = name.Text.Trim();
				if (f.DialogResult == DialogResult.OK && (n.Length == 0 || n.IndexOfAny(new[] { '/', '\\' }) >= 0 || n.StartsWith(".")))
				{
					MessageBox.Show(f, "Give the list a name (no slashes, not starting with a dot).", title);
					e.Cancel = true;
				}
			};
			if (f.ShowDialog() != DialogResult.OK)
				return false;
			Write("name.txt", name.Text.Trim());
			Write("out.txt", string.Join("\n", Lines(lines.Text)) + "\n");
			return true;
		}

		static string[] Lines(string text)
		{
			return text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None)
				.Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		static bool OpenFile(string title, string filter)
		{
			using (var dialog = new OpenFileDialog { Title = title, Filter = filter, CheckFileExists = true })
			{
				if (dialog.ShowDialog() != DialogResult.OK)
					return false;
				Write("out.txt", dialog.FileName);
				return true;
			}
		}

		// An error report's message, and the error's details when the report has them.
		static bool ShowReport(string title)
		{
			string text = Read("in.txt");
			try
			{
				XmlDocument report = new XmlDocument();
				report.LoadXml(text);
				XmlNode message = report.DocumentElement.SelectSingleNode("Message"), details = report.DocumentElement.SelectSingleNode("Exception");
				text = (message == null ? "" : message.InnerText) + (details == null ? "" : "\n\n" + details.InnerText.Trim());
			}
			catch (XmlException)
			{
				// not XML: the report is the message itself
			}
			MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return true;
		}

		// Lists the PDF drawings under the server folder; the chosen one is answered.
		static bool PickDrawing(string title, string server)
		{
			Form f = NewForm(title, 460, 340);
			var list = new ListBox { Dock = DockStyle.Fill, Name = "drawings" };
			string[] files = Directory.Exists(server)
				? Directory.GetFiles(server, "*", SearchOption.AllDirectories)
					.Where(p => p.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
					.Select(p => p.Substring(server.TrimEnd('/').Length + 1)).OrderBy(p => p).ToArray()
				: new string[0];
			list.Items.AddRange(files);
			f.Controls.Add(list);
			f.Controls.Add(new Label { Dock = DockStyle.Top, Height = 20,
				Text = files.Length > 0 ? "Drawings on " + server + ":" : "No drawings on " + server });
			Control ok = Buttons(f, true).Controls["ok"];
			ok.Enabled = files.Length > 0;
			if (files.Length > 0)
				list.SelectedIndex = 0;
			list.DoubleClick += (s, e) => { if (list.SelectedIndex >= 0) f.DialogResult = DialogResult.OK; };
			f.Shown += (s, e) => list.Focus();
			if (f.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
				return false;
			Write("out.txt", Path.Combine(server, (string)list.SelectedItem));
			return true;
		}
	}
}
