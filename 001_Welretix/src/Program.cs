using System;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Welretix.ElementData;
using Path = System.IO.Path;

[assembly: InternalsVisibleTo("Welretix.Tests")]

namespace Welretix
{
    /// <summary>
    /// Starts the program: reads the operation mode, loads the user's settings, builds the main
    /// form and runs it. The settings are kept for the user as XML in their application data folder
    /// and written back by SaveSettings after each change.
    /// </summary>
    static class Program
    {
        private static readonly XmlSerializer SettingsSerializer = new XmlSerializer(typeof(AppSettings));
        private static AppSettings _configSettings;

        /// <summary>
        /// The user's settings, loaded from SettingsFile when first used.
        /// </summary>
        public static AppSettings ConfigSettings
        {
            get
            {
                if (_configSettings == null)
                    _configSettings = LoadSettings();
                return _configSettings;
            }
        }

        /// <summary>
        /// Settings.xml in the program's folder of the user's application data.
        /// </summary>
        public static string SettingsFile
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MainForm.AppName);
                return Path.Combine(folder, "Settings.xml");
            }
        }

        /// <summary>
        /// The operation mode named by the app.config key OperationMode; STANDARD when the key is
        /// absent.
        /// </summary>
        public static eOperationMode OperationMode
        {
            get
            {
                string name = ConfigurationManager.AppSettings["OperationMode"];
                if (string.IsNullOrEmpty(name))
                    return eOperationMode.STANDARD;
                return (eOperationMode)Enum.Parse(typeof(eOperationMode), name.Trim(), true);
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Start(args));
        }

        /// <summary>
        /// Builds the main form for the mode in app.config with the user's settings; a PDF named as
        /// the first argument is opened once the form shows.
        /// </summary>
        internal static MainForm Start(string[] args)
        {
            eOperationMode mode = OperationMode;
            // The units must be known before the settings are read, since the saved default unit
            // is looked up among them.
            LengthUnits.InitialiseUnitList(mode);
            _configSettings = LoadSettings();

            MainForm form = new MainForm(mode);
            if (args != null && args.Length > 0)
            {
                string path = Path.GetFullPath(args[0]);
                form.Shown += delegate { form.OpenFile(path); };
            }
            return form;
        }

        /// <summary>
        /// Writes ConfigSettings to SettingsFile.
        /// </summary>
        public static void SaveSettings()
        {
            string file = SettingsFile;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (StreamWriter writer = new StreamWriter(file, false, new UTF8Encoding(false)))
            {
                SettingsSerializer.Serialize(writer, ConfigSettings);
            }
        }

        /// <summary>
        /// Reads the settings saved last, or the defaults when there are none or they cannot be
        /// read, and fills in what they leave unset.
        /// </summary>
        private static AppSettings LoadSettings()
        {
            AppSettings settings = null;
            string file = SettingsFile;
            if (File.Exists(file))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        settings = (AppSettings)SettingsSerializer.Deserialize(stream);
                    }
                }
                catch (InvalidOperationException)
                {
                    settings = null;   // a damaged file: start again from the defaults
                }
            }
            if (settings == null)
                settings = new AppSettings();

            settings.initialise();
            settings.InitialiseSummaryHeaders();
            return settings;
        }
    }
}
