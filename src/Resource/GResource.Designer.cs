namespace Rozhlas.Resource {
    using System;
    
    
    /// <summary>
    ///   Třída prostředku využívá ke získávání a vracení nastavených řetězců atd. s indexem pomocí vyhledávání.
    /// </summary>
    // Trida byla vygenerována nastrojem StronglyTypedResourceBuilder
    // pomoci nastroje, jako je ResGen nebo Visual Studio.
    // Chcete-li pridat nebo odebrat clena, upravte soubor .ResX a znovu spustte ResGen
    // s prepinacem /str nebo znovu sestavte sve projekty VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class GResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GResource() {
        }
        
        /// <summary>
        ///   Vrací ukládaný tvář ResourceManager použitý touto třídou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Rozhlas.Resource.GResource", typeof(GResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Přepisuje vlastnost CurrentUICulture aktuálního vlákna u všech
        ///   vyhledávání zdrojů pomocí této silně typové třídy zdrojů.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Attack {
            get {
                return ResourceManager.GetString("Attack", resourceCulture);
            }
        }
        
        public static string ButtonChemical {
            get {
                return ResourceManager.GetString("ButtonChemical", resourceCulture);
            }
        }
        
        public static string ButtonFire {
            get {
                return ResourceManager.GetString("ButtonFire", resourceCulture);
            }
        }
        
        public static string ButtonRadix {
            get {
                return ResourceManager.GetString("ButtonRadix", resourceCulture);
            }
        }
        
        public static string ButtonService {
            get {
                return ResourceManager.GetString("ButtonService", resourceCulture);
            }
        }
        
        public static string ButtonWater {
            get {
                return ResourceManager.GetString("ButtonWater", resourceCulture);
            }
        }
        
        public static string ButtonWind {
            get {
                return ResourceManager.GetString("ButtonWind", resourceCulture);
            }
        }
        
        public static string ButtonZone1 {
            get {
                return ResourceManager.GetString("ButtonZone1", resourceCulture);
            }
        }
        
        public static string ButtonZone2 {
            get {
                return ResourceManager.GetString("ButtonZone2", resourceCulture);
            }
        }
        
        public static string ButtonZone3 {
            get {
                return ResourceManager.GetString("ButtonZone3", resourceCulture);
            }
        }
        
        public static string ButtonZone4 {
            get {
                return ResourceManager.GetString("ButtonZone4", resourceCulture);
            }
        }
        
        public static string ButtonZoneAll {
            get {
                return ResourceManager.GetString("ButtonZoneAll", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ChooseServiceZone {
            get {
                return ResourceManager.GetString("ChooseServiceZone", resourceCulture);
            }
        }
        
        public static string ChooseWarningZone {
            get {
                return ResourceManager.GetString("ChooseWarningZone", resourceCulture);
            }
        }
        
        public static string ChooseZone {
            get {
                return ResourceManager.GetString("ChooseZone", resourceCulture);
            }
        }
        
        public static string CleanLibrary {
            get {
                return ResourceManager.GetString("CleanLibrary", resourceCulture);
            }
        }
        
        public static string CompressorEnabled {
            get {
                return ResourceManager.GetString("CompressorEnabled", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CopyAllToLibrary {
            get {
                return ResourceManager.GetString("CopyAllToLibrary", resourceCulture);
            }
        }
        
        public static string CustomWarning1 {
            get {
                return ResourceManager.GetString("CustomWarning1", resourceCulture);
            }
        }
        
        public static string CustomWarning2 {
            get {
                return ResourceManager.GetString("CustomWarning2", resourceCulture);
            }
        }
        
        public static string CustomWarning3 {
            get {
                return ResourceManager.GetString("CustomWarning3", resourceCulture);
            }
        }
        
        public static string CutAudioSetting {
            get {
                return ResourceManager.GetString("CutAudioSetting", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string DaySetting {
            get {
                return ResourceManager.GetString("DaySetting", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string Demo {
            get {
                return ResourceManager.GetString("Demo", resourceCulture);
            }
        }
        
        public static string DemoEndIn {
            get {
                return ResourceManager.GetString("DemoEndIn", resourceCulture);
            }
        }
        
        public static string DemoEnding {
            get {
                return ResourceManager.GetString("DemoEnding", resourceCulture);
            }
        }
        
        public static string DocumentMove {
            get {
                return ResourceManager.GetString("DocumentMove", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string EnterNameOfItem {
            get {
                return ResourceManager.GetString("EnterNameOfItem", resourceCulture);
            }
        }
        
        public static string EnterNameOfPlayList {
            get {
                return ResourceManager.GetString("EnterNameOfPlayList", resourceCulture);
            }
        }
        
        public static string EqualizerEnabled {
            get {
                return ResourceManager.GetString("EqualizerEnabled", resourceCulture);
            }
        }
        
        public static string ErrorInternetConnectionAvailable {
            get {
                return ResourceManager.GetString("ErrorInternetConnectionAvailable", resourceCulture);
            }
        }
        
        public static string ErrorLinkAlreadyPlaying {
            get {
                return ResourceManager.GetString("ErrorLinkAlreadyPlaying", resourceCulture);
            }
        }
        
        public static string ErrorNoZoneSelected {
            get {
                return ResourceManager.GetString("ErrorNoZoneSelected", resourceCulture);
            }
        }
        
        public static string ErrorPlayTimeNotEntered {
            get {
                return ResourceManager.GetString("ErrorPlayTimeNotEntered", resourceCulture);
            }
        }
        
        public static string ErrorSMSContactNoName {
            get {
                return ResourceManager.GetString("ErrorSMSContactNoName", resourceCulture);
            }
        }
        
        public static string ErrorSMSContactPhoneFormat {
            get {
                return ResourceManager.GetString("ErrorSMSContactPhoneFormat", resourceCulture);
            }
        }
        
        public static string ErrorSMSGroupNoContacts {
            get {
                return ResourceManager.GetString("ErrorSMSGroupNoContacts", resourceCulture);
            }
        }
        
        public static string ErrorSMSGroupNoName {
            get {
                return ResourceManager.GetString("ErrorSMSGroupNoName", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExportMessage {
            get {
                return ResourceManager.GetString("ExportMessage", resourceCulture);
            }
        }
        
        public static string ExportPlayList {
            get {
                return ResourceManager.GetString("ExportPlayList", resourceCulture);
            }
        }
        
        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        
        public static string Gain {
            get {
                return ResourceManager.GetString("Gain", resourceCulture);
            }
        }
        
        public static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        public static string InsertServiceRecordAfter {
            get {
                return ResourceManager.GetString("InsertServiceRecordAfter", resourceCulture);
            }
        }
        
        public static string InsertServiceRecordAfter2 {
            get {
                return ResourceManager.GetString("InsertServiceRecordAfter2", resourceCulture);
            }
        }
        
        public static string InstallID {
            get {
                return ResourceManager.GetString("InstallID", resourceCulture);
            }
        }
        
        public static string InternetConnectionWarning {
            get {
                return ResourceManager.GetString("InternetConnectionWarning", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string Languages {
            get {
                return ResourceManager.GetString("Languages", resourceCulture);
            }
        }
        
        public static string LeftButton1 {
            get {
                return ResourceManager.GetString("LeftButton1", resourceCulture);
            }
        }
        
        public static string LeftButton10 {
            get {
                return ResourceManager.GetString("LeftButton10", resourceCulture);
            }
        }
        
        public static string LeftButton2 {
            get {
                return ResourceManager.GetString("LeftButton2", resourceCulture);
            }
        }
        
        public static string LeftButton3 {
            get {
                return ResourceManager.GetString("LeftButton3", resourceCulture);
            }
        }
        
        public static string LeftButton4 {
            get {
                return ResourceManager.GetString("LeftButton4", resourceCulture);
            }
        }
        
        public static string LeftButton5 {
            get {
                return ResourceManager.GetString("LeftButton5", resourceCulture);
            }
        }
        
        public static string LeftButton6 {
            get {
                return ResourceManager.GetString("LeftButton6", resourceCulture);
            }
        }
        
        public static string LeftButton6A {
            get {
                return ResourceManager.GetString("LeftButton6A", resourceCulture);
            }
        }
        
        public static string LeftButton7 {
            get {
                return ResourceManager.GetString("LeftButton7", resourceCulture);
            }
        }
        
        public static string LeftButton71 {
            get {
                return ResourceManager.GetString("LeftButton71", resourceCulture);
            }
        }
        
        public static string LeftButton8 {
            get {
                return ResourceManager.GetString("LeftButton8", resourceCulture);
            }
        }
        
        public static string LeftButton9 {
            get {
                return ResourceManager.GetString("LeftButton9", resourceCulture);
            }
        }
        
        public static string LibraryFolder {
            get {
                return ResourceManager.GetString("LibraryFolder", resourceCulture);
            }
        }
        
        public static string LinkAndSpeaker {
            get {
                return ResourceManager.GetString("LinkAndSpeaker", resourceCulture);
            }
        }
        
        public static string LinkDevice {
            get {
                return ResourceManager.GetString("LinkDevice", resourceCulture);
            }
        }
        
        public static string LinkOutLeft {
            get {
                return ResourceManager.GetString("LinkOutLeft", resourceCulture);
            }
        }
        
        public static string LinkOutVolume {
            get {
                return ResourceManager.GetString("LinkOutVolume", resourceCulture);
            }
        }
        
        public static string ListboxMessageOrder {
            get {
                return ResourceManager.GetString("ListboxMessageOrder", resourceCulture);
            }
        }
        
        public static string ListboxPlayList {
            get {
                return ResourceManager.GetString("ListboxPlayList", resourceCulture);
            }
        }
        
        public static string LoadSetting {
            get {
                return ResourceManager.GetString("LoadSetting", resourceCulture);
            }
        }
        
        public static string MainMenu {
            get {
                return ResourceManager.GetString("MainMenu", resourceCulture);
            }
        }
        
        public static string MainWindowTitle {
            get {
                return ResourceManager.GetString("MainWindowTitle", resourceCulture);
            }
        }
        
        public static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        public static string Monday {
            get {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }
        
        public static string Month {
            get {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        
        public static string MqttServerLogin {
            get {
                return ResourceManager.GetString("MqttServerLogin", resourceCulture);
            }
        }
        
        public static string MqttServerPassword {
            get {
                return ResourceManager.GetString("MqttServerPassword", resourceCulture);
            }
        }
        
        public static string MqttServerPort {
            get {
                return ResourceManager.GetString("MqttServerPort", resourceCulture);
            }
        }
        
        public static string MqttServerTLS {
            get {
                return ResourceManager.GetString("MqttServerTLS", resourceCulture);
            }
        }
        
        public static string MqttServerTopic {
            get {
                return ResourceManager.GetString("MqttServerTopic", resourceCulture);
            }
        }
        
        public static string MqttServerUrl {
            get {
                return ResourceManager.GetString("MqttServerUrl", resourceCulture);
            }
        }
        
        public static string Music {
            get {
                return ResourceManager.GetString("Music", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OnBegining {
            get {
                return ResourceManager.GetString("OnBegining", resourceCulture);
            }
        }
        
        public static string OnEnd {
            get {
                return ResourceManager.GetString("OnEnd", resourceCulture);
            }
        }
        
        public static string OpenDocumentFileFilter {
            get {
                return ResourceManager.GetString("OpenDocumentFileFilter", resourceCulture);
            }
        }
        
        public static string OpenDocumentFileFilter2 {
            get {
                return ResourceManager.GetString("OpenDocumentFileFilter2", resourceCulture);
            }
        }
        
        public static string OpenDocumentFileTitle {
            get {
                return ResourceManager.GetString("OpenDocumentFileTitle", resourceCulture);
            }
        }
        
        public static string OpenSettingFileFilter {
            get {
                return ResourceManager.GetString("OpenSettingFileFilter", resourceCulture);
            }
        }
        
        public static string OpenSettingFileTitle {
            get {
                return ResourceManager.GetString("OpenSettingFileTitle", resourceCulture);
            }
        }
        
        public static string OpenSoundFileFilter {
            get {
                return ResourceManager.GetString("OpenSoundFileFilter", resourceCulture);
            }
        }
        
        public static string OpenSoundFileFilter2 {
            get {
                return ResourceManager.GetString("OpenSoundFileFilter2", resourceCulture);
            }
        }
        
        public static string OpenSoundFileTitle {
            get {
                return ResourceManager.GetString("OpenSoundFileTitle", resourceCulture);
            }
        }
        
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        public static string Play {
            get {
                return ResourceManager.GetString("Play", resourceCulture);
            }
        }
        
        public static string PlayForCheck {
            get {
                return ResourceManager.GetString("PlayForCheck", resourceCulture);
            }
        }
        
        public static string PlayingOut {
            get {
                return ResourceManager.GetString("PlayingOut", resourceCulture);
            }
        }
        
        public static string PlayingTest {
            get {
                return ResourceManager.GetString("PlayingTest", resourceCulture);
            }
        }
        
        public static string PlayListPrepare {
            get {
                return ResourceManager.GetString("PlayListPrepare", resourceCulture);
            }
        }
        
        public static string PlayListStartsIn {
            get {
                return ResourceManager.GetString("PlayListStartsIn", resourceCulture);
            }
        }
        
        public static string PlayServiceMode {
            get {
                return ResourceManager.GetString("PlayServiceMode", resourceCulture);
            }
        }
        
        public static string PlayStartsIn {
            get {
                return ResourceManager.GetString("PlayStartsIn", resourceCulture);
            }
        }
        
        public static string PlayTime {
            get {
                return ResourceManager.GetString("PlayTime", resourceCulture);
            }
        }
        
        public static string PlayTimeSetting {
            get {
                return ResourceManager.GetString("PlayTimeSetting", resourceCulture);
            }
        }
        
        public static string PlayToLink {
            get {
                return ResourceManager.GetString("PlayToLink", resourceCulture);
            }
        }
        
        public static string PlayToLinkStartsIn {
            get {
                return ResourceManager.GetString("PlayToLinkStartsIn", resourceCulture);
            }
        }
        
        public static string PlayWarning {
            get {
                return ResourceManager.GetString("PlayWarning", resourceCulture);
            }
        }
        
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        public static string Predelay {
            get {
                return ResourceManager.GetString("Predelay", resourceCulture);
            }
        }
        
        public static string QuestionAddLiveToPlayListItem {
            get {
                return ResourceManager.GetString("QuestionAddLiveToPlayListItem", resourceCulture);
            }
        }
        
        public static string QuestionCancelWithoutSave {
            get {
                return ResourceManager.GetString("QuestionCancelWithoutSave", resourceCulture);
            }
        }
        
        public static string QuestionCleanLib {
            get {
                return ResourceManager.GetString("QuestionCleanLib", resourceCulture);
            }
        }
        
        public static string QuestionCloseApp {
            get {
                return ResourceManager.GetString("QuestionCloseApp", resourceCulture);
            }
        }
        
        public static string QuestionCreatePlayList {
            get {
                return ResourceManager.GetString("QuestionCreatePlayList", resourceCulture);
            }
        }
        
        public static string QuestionPlayPlayList {
            get {
                return ResourceManager.GetString("QuestionPlayPlayList", resourceCulture);
            }
        }
        
        public static string QuestionRemoveMessage {
            get {
                return ResourceManager.GetString("QuestionRemoveMessage", resourceCulture);
            }
        }
        
        public static string QuestionRemovePlayList {
            get {
                return ResourceManager.GetString("QuestionRemovePlayList", resourceCulture);
            }
        }
        
        public static string QuestionRepeatPlayList {
            get {
                return ResourceManager.GetString("QuestionRepeatPlayList", resourceCulture);
            }
        }
        
        public static string QuestionSavePlayList {
            get {
                return ResourceManager.GetString("QuestionSavePlayList", resourceCulture);
            }
        }
        
        public static string Ratio {
            get {
                return ResourceManager.GetString("Ratio", resourceCulture);
            }
        }
        
        public static string Recording {
            get {
                return ResourceManager.GetString("Recording", resourceCulture);
            }
        }
        
        public static string RecordingPaused {
            get {
                return ResourceManager.GetString("RecordingPaused", resourceCulture);
            }
        }
        
        public static string RecordPause {
            get {
                return ResourceManager.GetString("RecordPause", resourceCulture);
            }
        }
        
        public static string RecordResume {
            get {
                return ResourceManager.GetString("RecordResume", resourceCulture);
            }
        }
        
        public static string RecordStartsIn {
            get {
                return ResourceManager.GetString("RecordStartsIn", resourceCulture);
            }
        }
        
        public static string RegisterFullVersion {
            get {
                return ResourceManager.GetString("RegisterFullVersion", resourceCulture);
            }
        }
        
        public static string Release {
            get {
                return ResourceManager.GetString("Release", resourceCulture);
            }
        }
        
        public static string ResetSetting {
            get {
                return ResourceManager.GetString("ResetSetting", resourceCulture);
            }
        }
        
        public static string ResetSettingEnterPassword {
            get {
                return ResourceManager.GetString("ResetSettingEnterPassword", resourceCulture);
            }
        }
        
        public static string ResetSettingQuestion {
            get {
                return ResourceManager.GetString("ResetSettingQuestion", resourceCulture);
            }
        }
        
        public static string RingAfter {
            get {
                return ResourceManager.GetString("RingAfter", resourceCulture);
            }
        }
        
        public static string RingBefore {
            get {
                return ResourceManager.GetString("RingBefore", resourceCulture);
            }
        }
        
        public static string RingEnd {
            get {
                return ResourceManager.GetString("RingEnd", resourceCulture);
            }
        }
        
        public static string RingHour {
            get {
                return ResourceManager.GetString("RingHour", resourceCulture);
            }
        }
        
        public static string RingMode {
            get {
                return ResourceManager.GetString("RingMode", resourceCulture);
            }
        }
        
        public static string RingModes {
            get {
                return ResourceManager.GetString("RingModes", resourceCulture);
            }
        }
        
        public static string RingsEnabled {
            get {
                return ResourceManager.GetString("RingsEnabled", resourceCulture);
            }
        }
        
        public static string RingStart {
            get {
                return ResourceManager.GetString("RingStart", resourceCulture);
            }
        }
        
        public static string RingZones {
            get {
                return ResourceManager.GetString("RingZones", resourceCulture);
            }
        }
        
        public static string Saturday {
            get {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAll {
            get {
                return ResourceManager.GetString("SaveAll", resourceCulture);
            }
        }
        
        public static string SaveMessageTitle {
            get {
                return ResourceManager.GetString("SaveMessageTitle", resourceCulture);
            }
        }
        
        public static string SaveSetting {
            get {
                return ResourceManager.GetString("SaveSetting", resourceCulture);
            }
        }
        
        public static string SaveSettingFileTitle {
            get {
                return ResourceManager.GetString("SaveSettingFileTitle", resourceCulture);
            }
        }
        
        public static string SecondOneEnd {
            get {
                return ResourceManager.GetString("SecondOneEnd", resourceCulture);
            }
        }
        
        public static string SecondOneStart {
            get {
                return ResourceManager.GetString("SecondOneStart", resourceCulture);
            }
        }
        
        public static string SecondOuOneEnd {
            get {
                return ResourceManager.GetString("SecondOuOneEnd", resourceCulture);
            }
        }
        
        public static string SecondOuOneStart {
            get {
                return ResourceManager.GetString("SecondOuOneStart", resourceCulture);
            }
        }
        
        public static string SecondTenEnd {
            get {
                return ResourceManager.GetString("SecondTenEnd", resourceCulture);
            }
        }
        
        public static string SecondTenStart {
            get {
                return ResourceManager.GetString("SecondTenStart", resourceCulture);
            }
        }
        
        public static string ServiceLanguageDefault {
            get {
                return ResourceManager.GetString("ServiceLanguageDefault", resourceCulture);
            }
        }
        
        public static string ServiceMessage {
            get {
                return ResourceManager.GetString("ServiceMessage", resourceCulture);
            }
        }
        
        public static string ServicePlaying {
            get {
                return ResourceManager.GetString("ServicePlaying", resourceCulture);
            }
        }
        
        public static string SettingTabGeneral {
            get {
                return ResourceManager.GetString("SettingTabGeneral", resourceCulture);
            }
        }
        
        public static string SettingTabRings {
            get {
                return ResourceManager.GetString("SettingTabRings", resourceCulture);
            }
        }
        
        public static string SettingTabService {
            get {
                return ResourceManager.GetString("SettingTabService", resourceCulture);
            }
        }
        
        public static string SettingTabSignatures {
            get {
                return ResourceManager.GetString("SettingTabSignatures", resourceCulture);
            }
        }
        
        public static string SettingTabSound {
            get {
                return ResourceManager.GetString("SettingTabSound", resourceCulture);
            }
        }
        
        public static string SettingTabZones {
            get {
                return ResourceManager.GetString("SettingTabZones", resourceCulture);
            }
        }
        
        public static string ShowFullScreen {
            get {
                return ResourceManager.GetString("ShowFullScreen", resourceCulture);
            }
        }
        
        public static string Signature {
            get {
                return ResourceManager.GetString("Signature", resourceCulture);
            }
        }
        
        public static string SignatureAfter {
            get {
                return ResourceManager.GetString("SignatureAfter", resourceCulture);
            }
        }
        
        public static string SignatureBefore {
            get {
                return ResourceManager.GetString("SignatureBefore", resourceCulture);
            }
        }
        
        public static string SignatureBeforeAfter {
            get {
                return ResourceManager.GetString("SignatureBeforeAfter", resourceCulture);
            }
        }
        
        public static string SignatureOpenFromFile {
            get {
                return ResourceManager.GetString("SignatureOpenFromFile", resourceCulture);
            }
        }
        
        public static string SignatureOpenFromMicrophone {
            get {
                return ResourceManager.GetString("SignatureOpenFromMicrophone", resourceCulture);
            }
        }
        
        public static string SignatureSetting {
            get {
                return ResourceManager.GetString("SignatureSetting", resourceCulture);
            }
        }
        
        public static string SpeakerDevice {
            get {
                return ResourceManager.GetString("SpeakerDevice", resourceCulture);
            }
        }
        
        public static string StartRecordsIn {
            get {
                return ResourceManager.GetString("StartRecordsIn", resourceCulture);
            }
        }
        
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        public static string Sunday {
            get {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        
        public static string SynthFemale {
            get {
                return ResourceManager.GetString("SynthFemale", resourceCulture);
            }
        }
        
        public static string SynthMale {
            get {
                return ResourceManager.GetString("SynthMale", resourceCulture);
            }
        }
        
        public static string Theme {
            get {
                return ResourceManager.GetString("Theme", resourceCulture);
            }
        }
        
        public static string Themes {
            get {
                return ResourceManager.GetString("Themes", resourceCulture);
            }
        }
        
        public static string Threshold {
            get {
                return ResourceManager.GetString("Threshold", resourceCulture);
            }
        }
        
        public static string Thursday {
            get {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        
        public static string TimeSetting {
            get {
                return ResourceManager.GetString("TimeSetting", resourceCulture);
            }
        }
        
        public static string Tuesday {
            get {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string Wednesday {
            get {
                return ResourceManager.GetString("Wednesday", resourceCulture);
            }
        }
        
        public static string Year {
            get {
                return ResourceManager.GetString("Year", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string Zone1 {
            get {
                return ResourceManager.GetString("Zone1", resourceCulture);
            }
        }
        
        public static string Zone2 {
            get {
                return ResourceManager.GetString("Zone2", resourceCulture);
            }
        }
        
        public static string Zone3 {
            get {
                return ResourceManager.GetString("Zone3", resourceCulture);
            }
        }
        
        public static string Zone4 {
            get {
                return ResourceManager.GetString("Zone4", resourceCulture);
            }
        }
        
        public static string ZoneCOM {
            get {
                return ResourceManager.GetString("ZoneCOM", resourceCulture);
            }
        }
        
        public static string ZonesEnabled {
            get {
                return ResourceManager.GetString("ZonesEnabled", resourceCulture);
            }
        }
    }
}
