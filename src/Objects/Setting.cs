/*
 * Holds the program's options as public settable properties so that the serializer can write and
 * read them back. The constructor takes the library paths from Utils, and the property
 * initializers supply the other defaults. AudioGroup reads IsZoneEnabled and ZoneCOM each time it
 * drives the zone relays. The Is... properties store nothing: each parses its MessageFile string
 * again on every read, so it follows its source property.
 */
using System;
using System.IO;

namespace Rozhlas.Objects
{
    /// <summary>
    /// The program's settings, saved as XML by Utils.Save into Utils.SettingFile.
    /// </summary>
    [Serializable]
    public class Setting
    {
        public Setting()
        {
            // ExcelSMSFile is built from PathLibrary, so PathLibrary must be set first. A later
            // change of PathLibrary does not move the spreadsheet path.
            PathLibrary = Utils.LibraryPath;
            ServicePathLibrary = Utils.ServiceLibraryPath;
            ExcelSMSFile = Path.Combine(PathLibrary, "SMS.xlsx");
        }

        public int LanguageID { get; set; }
        public int ThemeID { get; set; }
        public bool FullScreen { get; set; }
        public string LicenceKey { get; set; }
        public string LastDocument { get; set; }
        public bool CheckInternetConnection { get; set; }

        public string PathLibrary { get; set; }
        public string SoundFolder { get; set; } = "ZVUKY";
        public bool CopyToLibrary { get; set; } = true;
        public bool OverWriteSounds { get; set; }

        public string DeviceIDSpeaker { get; set; }
        public string DeviceIDLink { get; set; }
        public bool IsLinkLeft { get; set; }
        public bool IsLinkAndSpeaker { get; set; }
        public float VolumeLink { get; set; } = 1f;
        public LinkParams LinkParams { get; set; } = new LinkParams();

        /// <summary>
        /// Both must be set for SetRelay to send anything: with zones disabled, or with an empty
        /// port name, every relay call returns without sending.
        /// </summary>
        public bool IsZoneEnabled { get; set; }
        public string ZoneCOM { get; set; }

        public int RecordStarstIn { get; set; } = 3;
        public int PlayToLinkStarstIn { get; set; } = 5;

        public string SignatureBefore { get; set; } = string.Empty;
        public string SignatureAfter { get; set; } = string.Empty;
        public bool IsSignatureBefore { get { return IsFile(SignatureBefore); } }
        public bool IsSignatureAfter { get { return IsFile(SignatureAfter); } }

        /// <summary>
        /// The custom warnings are whole MessageItems, not strings, so each one also keeps a name
        /// and a zone. Only FilePath decides its Is... flag.
        /// </summary>
        public MessageItem CustomWarning1 { get; set; } = new MessageItem();
        public MessageItem CustomWarning2 { get; set; } = new MessageItem();
        public MessageItem CustomWarning3 { get; set; } = new MessageItem();
        public bool IsCustomWarning1 { get { return IsFile(CustomWarning1.FilePath); } }
        public bool IsCustomWarning2 { get { return IsFile(CustomWarning2.FilePath); } }
        public bool IsCustomWarning3 { get { return IsFile(CustomWarning3.FilePath); } }

        /// <summary>
        /// Creating a Setting also builds the default ring modes, because the RingsItem constructor
        /// splits the mode names from the resources.
        /// </summary>
        public RingsItem Rings { get; set; } = new RingsItem();

        public string ServicePathLibrary { get; set; }
        public string ServiceRecord { get; set; } = string.Empty;
        public bool IsServiceRecord { get { return IsFile(ServiceRecord); } }
        public float ServiceModeVolumeLink { get; set; } = 1f;
        public int InsetServiceRecordAfter { get; set; } = 3;

        public string MQTTServerUrl { get; set; } = string.Empty;
        public int MQTTServerPort { get; set; } = 1883;
        public bool MQTTServerUseTLS { get; set; }
        public string MQTTServerLogin { get; set; } = string.Empty;
        public string MQTTServerPassword { get; set; } = string.Empty;
        public string MQTTServerTopic { get; set; } = string.Empty;

        public string ExcelSMSFile { get; set; }

        /// <summary>
        /// A MessageFile string names a file when its path part is not empty.
        /// </summary>
        static bool IsFile(string messageFile)
        {
            // Only the path part counts: the start, end and volume parts don't make a string a
            // file, and nothing checks that the file exists on disk.
            return !string.IsNullOrEmpty(new MessageFile(messageFile).FilePath);
        }
    }
}
