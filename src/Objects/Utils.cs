/*
 * Provides static helpers for the windows. Dialog wrappers set an owner and turn the dialog result
 * into a return value. Other helpers save, load and copy objects as XML and find the screen area
 * used to place dialogs. Application and library folders are created on access, and a named mutex
 * detects a running instance. CopyLocal builds on GenerateName, which builds on RemoveDiacritics.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Rozhlas.Objects
{
    public class Utils
    {
        /// <summary>
        /// Keeps the mutex from IsAppRunning referenced for the life of the process; a non-null
        /// value also marks that the check has already run.
        /// </summary>
        private static System.Threading.Mutex s_AppRunningMutex;

        public static MessageFile DlgCutAudio(Window parent, Setting setting, AudioGroup audio, MessageFile file)
        {
            var wnd = new WindowCutAudio(setting, audio, file);
            wnd.Owner = parent;
            wnd.ShowDialog();

            // DialogResult stays null when the window closes without setting it, so null and false
            // both count as cancel.
            if (wnd.DialogResult == null || !wnd.DialogResult.Value)
                return null;
            return wnd.Item;
        }

        public static void DlgCountdown(Window parent, string message, int seconds)
        {
            // With zero or negative seconds no window is created.
            if (seconds > 0)
            {
                var wnd = new WindowCountdown(message, seconds);
                wnd.Owner = parent;
                wnd.ShowDialog();
            }
        }

        public static bool DlgYesNo(Window parent, string question)
        {
            var wnd = new WindowYesNo(question);
            wnd.Owner = parent;
            wnd.ShowDialog();
            // Comparing the nullable result with true makes a window closed without an answer
            // count as no.
            return wnd.DialogResult == true;
        }

        public static string DlgEnterText2(Window parent, Setting setting, string desc, string defText = null)
        {
            var wnd = new WindowEnterText2(desc, defText);
            var rect = Utils.GetScreen(parent, setting);
            // Centres horizontally on the parent's screen and puts the window's bottom edge on the
            // screen's midline: Top 0, Height 1000 and a 200-tall window give Top 300.
            wnd.Left = rect.Left + (rect.Width - wnd.Width) / 2;
            wnd.Top = rect.Top + rect.Height / 2 - wnd.Height;
            wnd.Owner = parent;
            wnd.ShowDialog();
            if (wnd.DialogResult != true)
                return null;
            return wnd.textbox.Text.Trim();
        }

        public static string VersionText(string format)
        {
            // Indexing [0] expects an AssemblyTitle attribute on the assembly; format gets the
            // title as {0} and the version as {1}.
            var title = (System.Reflection.AssemblyTitleAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false)[0];
            return string.Format(format, title.Title, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        /// <summary>
        /// Returns an empty string, not null, on cancel.
        /// </summary>
        public static string DlgOpenFile(Window parent, string title, string filter, int filterIndex = 0, string lastPath = null)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            dlg.FilterIndex = filterIndex;
            if (!string.IsNullOrEmpty(lastPath))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(lastPath);
                dlg.FileName = Path.GetFileName(lastPath);
            }
            if (dlg.ShowDialog(parent) != true)
                return string.Empty;
            return dlg.FileName;
        }

        public static string DlgSaveFile(Window parent, string title, string filter, int filterIndex = 0, string lastPath = null, string fileName = null)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            dlg.FilterIndex = filterIndex;
            if (!string.IsNullOrEmpty(fileName))
            {
                dlg.FileName = fileName;
            }
            // Assigned after fileName, so the name taken from lastPath overrides fileName when
            // both are given.
            if (!string.IsNullOrEmpty(lastPath))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(lastPath);
                dlg.FileName = Path.GetFileName(lastPath);
            }
            if (dlg.ShowDialog(parent) != true)
                return string.Empty;
            return dlg.FileName;
        }

        public static string DlgFolderChoose(Window parent)
        {
            using (var dialog = new OpenFolderDialog())
            {
                // Wpf32Window passes the WPF parent as the WinForms owner; any result other than
                // OK gives null.
                var result = dialog.ShowDialog(new Wpf32Window(parent));

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    return dialog.Folder;
                }
                return null;
            }
        }

        public static bool DlgError(Window parent, string question)
        {
            var wnd = new WindowError(question);
            wnd.Owner = parent;
            wnd.ShowDialog();
            return true;
        }

        /// <summary>
        /// Unwraps one level only: the inner exception's message is shown when there is one.
        /// </summary>
        public static bool DlgError(Window parent, Exception ex)
        {
            if (ex.InnerException == null)
                return DlgError(parent, ex.Message);
            else
                return DlgError(parent, ex.InnerException.Message);
        }

        public static bool DlgRegistration(Window parent, Setting setting, Licence licence)
        {
            // In demo mode the typed key is validated however the dialog was closed, and it is
            // stored in the setting only when it takes the licence out of demo. Returns true in
            // every case.
            if (licence.IsDemo)
            {
                var rect = Utils.GetScreen(parent, setting);
                var wnd = new WindowRegistration(licence.DemoLength, licence.InstallID);
                wnd.Left = rect.Left + (rect.Width - wnd.Width) / 2;
                wnd.Top = rect.Top + rect.Height / 2 - wnd.Height;
                wnd.Owner = parent;
                wnd.ShowDialog();
                licence.ValidateKey(wnd.textbox.Text.Trim());

                if (!licence.IsDemo)
                {
                    setting.LicenceKey = licence.Key;
                }
            }
            return true;
        }

        public static void Save(string file, object so)
        {
            using (StreamWriter writer = File.CreateText(file))
            {
                // The serializer is built for the runtime type, so the file reads back only
                // through Load with that same type; File.CreateText replaces an existing file.
                XmlSerializer ser = new XmlSerializer(so.GetType());
                ser.Serialize(writer, so);
            }
        }

        public static bool IsSecondScreen()
        {
            return System.Windows.Forms.Screen.AllScreens.Length > 1;
        }

        /// <summary>
        /// Returns Bounds, or WorkingArea when FullScreen is off, of the first screen that
        /// intersects the parent when primary is true. When primary is false it uses the first
        /// screen that does not. If none matches, the primary screen is used. The result is in WPF
        /// units.
        /// </summary>
        public static System.Windows.Rect GetScreen(Window parent, Setting setting, bool primary = true)
        {
            var source = PresentationSource.FromVisual(parent);
            double dpiFactor = 0;
            if (source != null && source.CompositionTarget != null)
            {
                // M11 is the device-to-WPF scale, 0.8 at 125% scaling; a temporary HwndSource
                // supplies it when the parent has no presentation source.
                dpiFactor = source.CompositionTarget.TransformFromDevice.M11;
            }
            else
            {
                using (System.Windows.Interop.HwndSource wndSource = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters()))
                {
                    dpiFactor = wndSource.CompositionTarget.TransformFromDevice.M11;
                }
            }
            System.Drawing.Rectangle screenTotal = setting.FullScreen ? System.Windows.Forms.Screen.PrimaryScreen.Bounds : System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Dividing converts the parent's WPF coordinates to device pixels for comparison with
            // Screen bounds: Left 800 at 0.8 becomes 1000.
            System.Drawing.Rectangle formWnd = new System.Drawing.Rectangle((int)(parent.Left / dpiFactor), (int)(parent.Top / dpiFactor), (int)(parent.ActualWidth / dpiFactor), (int)(parent.ActualHeight / dpiFactor));
            foreach (var scr in System.Windows.Forms.Screen.AllScreens)
            {
                if (scr.Bounds.IntersectsWith(formWnd))
                {
                    if (primary)
                    {
                        screenTotal = setting.FullScreen ? scr.Bounds : scr.WorkingArea;
                        break;
                    }
                }
                else
                {
                    if (!primary)
                    {
                        screenTotal = setting.FullScreen ? scr.Bounds : scr.WorkingArea;
                        break;
                    }
                }
            }
            // Back to WPF units: a 1920-pixel-wide screen at 0.8 becomes 1536.
            return new System.Windows.Rect(screenTotal.X * dpiFactor, screenTotal.Y * dpiFactor, screenTotal.Width * dpiFactor, screenTotal.Height * dpiFactor);
        }

        public static T Load<T>(string file)
        {
            // A missing file, or any failure while opening or deserializing, yields a new instance
            // from T's parameterless constructor.
            if (!File.Exists(file))
                return (T)System.Activator.CreateInstance(typeof(T));
            try
            {
                using (FileStream fs = File.Open(file, FileMode.Open))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    return (T)ser.Deserialize(fs);
                }
            }
            catch
            { }
            return (T)System.Activator.CreateInstance(typeof(T));
        }

        public static T MakeCopy<T>(T so)
        {
            // Makes a deep copy by an in-memory XML round-trip, so only what XmlSerializer writes
            // survives. XmlIgnore properties such as PlayListItem.PlayTime come back only through
            // their string counterparts. Rewinding the stream's Position to 0 is required before
            // reading.
            using (var strm = new MemoryStream())
            {
                XmlSerializer ser = new XmlSerializer(so.GetType());
                ser.Serialize(strm, so);
                strm.Position = 0;
                return (T)ser.Deserialize(strm);
            }
        }

        public static string AppName { get; set; }

        /// <summary>
        /// Language code of a LanguageID: "CZ" for 1, "SK" for any other value.
        /// </summary>
        public static string LanguageIDToString(int languageID)
        {
            return languageID == 1 ? "CZ" : "SK";
        }

        public static string SettingPath
        {
            get
            {
                // Combines the roaming application-data folder with AppName, so AppName must be
                // set first, because Path.Combine rejects null; the folder is created on first
                // read.
                var url = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), AppName);
                if (!System.IO.Directory.Exists(url))
                    System.IO.Directory.CreateDirectory(url);
                return url;
            }
        }

        public static string SettingFile
        {
            get { return System.IO.Path.Combine(SettingPath, "setting.ini"); }
        }

        public static string LibraryPath
        {
            get
            {
                // Fixed folder, checked and created if missing on each read, as is the service
                // folder below.
                var path = @"C:\ROZHLAS\HLASENIA";

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string ServiceLibraryPath
        {
            get
            {
                var path = @"C:\ROZHLAS\SERVIS";
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string RemoveDiacritics(string s)
        {
            // FormD splits an accented letter into its base letter and combining marks, and the
            // loop drops the marks: "č" becomes "c" plus a caron, leaving "c".
            string normalizedString = s.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                char c = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString();
        }

        public static bool IsAppRunning(string appName = null, bool global = true)
        {
            // Allow for only one instance of this application;
            // must use a unique name for the global mutex.
            //
            if (String.IsNullOrEmpty(appName))
            {
                appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            }

            if (s_AppRunningMutex != null)
            {
                // re-entrancy case - never running
                return false;
            }

            // The Global\ prefix makes instances in every user session count; without it only the
            // current session is checked.
            var name = global ? @"Global\" + appName : appName;

            bool createdNew;
            // When the mutex is newly created this process owns it and keeps it until exit, so
            // true means another process got there first.
            s_AppRunningMutex = new System.Threading.Mutex(true, name, out createdNew);
            return !createdNew;
        }

        /// <summary>
        /// Keeps the extension of filename and takes the base name from filename, or from name with
        /// diacritics removed and outer spaces trimmed. With a.wav and a_1.wav already present,
        /// a.wav yields a_2.wav. With overWrite the first candidate is returned even if it exists.
        /// </summary>
        public static string GenerateName(string path, string filename, string name = null, bool overWrite = false)
        {
            var cnt = 0;

            var ext = System.IO.Path.GetExtension(filename);
            var fn = System.IO.Path.GetFileNameWithoutExtension(filename);
            var fileName = string.Empty;
            var suffix = string.Empty;
            if (!String.IsNullOrEmpty(name))
            {
                fn = RemoveDiacritics(name).PadLeft(32).Trim();
            }
            while (true)
            {
                fileName = System.IO.Path.Combine(path, fn + suffix + ext);
                if (!System.IO.File.Exists(fileName) || (System.IO.File.Exists(fileName) & overWrite))
                    break;

                cnt++;
                suffix = "_" + cnt.ToString();
            }
            return fileName;
        }

        public static Window DlgWait(Window parent, string message = null, bool show = true)
        {
            // The window is modeless and returned to the caller, who must close it; with show
            // false it comes back unshown.
            var wnd = new WindowWait(string.IsNullOrEmpty(message) ? Resource.GResource.PleaseWait : message);
            wnd.Owner = parent;
            if (show)
                wnd.Show();
            return wnd;
        }

        /// <summary>
        /// For a string item, returns the MessageFile text, copying the file into
        /// PathLibrary\SoundFolder first when copyLocal or CopyToLibrary is set. For a MessageItem,
        /// rewrites its FilePath through the string branch and returns null, as for any other item.
        /// </summary>
        public static string CopyLocal(Setting setting, object item = null, bool copyLocal = false, string name = null)
        {
            if (item is string)
            {
                // MessageFile to string
                var sourcePath = item as string;
                var mf = new MessageFile(sourcePath, false);
                sourcePath = mf.FilePath;

                if (!copyLocal && !setting.CopyToLibrary)
                    return mf.ToString();

                // directory of library
                var dir = System.IO.Path.Combine(setting.PathLibrary, setting.SoundFolder);

                // check if exist
                if (!System.IO.File.Exists(sourcePath))
                {
                    // A path not found as given is taken as relative to the library root.
                    sourcePath = System.IO.Path.Combine(setting.PathLibrary, sourcePath);
                }

                // check if on the same path
                if (System.IO.Path.GetDirectoryName(sourcePath).ToLower() == dir.ToLower())
                    return mf.ToString();

                // check if directory exist and create if not
                if (!System.IO.Directory.Exists(dir))
                    System.IO.Directory.CreateDirectory(dir);

                // create filename in  directory
                var localPath = Utils.GenerateName(dir, !copyLocal ? System.IO.Path.GetFileName(sourcePath) : System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(sourcePath), "mp3"), name, setting.OverWriteSounds);

                // The target name comes from GenerateName, with an .mp3 extension when copyLocal
                // is set, and honours OverWriteSounds. If the copy throws, the source path is
                // kept.
                try
                {
                    // copy
                    System.IO.File.Copy(sourcePath, localPath, true);
                }
                catch (Exception)
                {
                    // same file as source
                    localPath = sourcePath;
                }

                // store new path
                mf.FilePath = localPath;
                return mf.ToString();
            }
            else if (item is MessageItem)
            {
                var mi = item as MessageItem;
                mi.FilePath = Utils.CopyLocal(setting, mi.FilePath, copyLocal, name);
            }
            return null;
        }

        /// <summary>
        /// Searches depth first: each child's own subtree is searched before the next sibling, so
        /// the first match in that order wins; returns null when nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent) where T : class
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
