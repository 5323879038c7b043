namespace SharedStrings
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the strings shared by every part (Resources.resx, English, with the
    /// cs-CZ satellite). Each property looks its text up in the current UI culture.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("SharedStrings.Resources", typeof(Resources).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string Activation { get { return ResourceManager.GetString("Activation", Culture); } }
        public static string AppNameControlPanel { get { return ResourceManager.GetString("AppNameControlPanel", Culture); } }
        public static string AuthorizationError { get { return ResourceManager.GetString("AuthorizationError", Culture); } }
        public static string AuthorizationHostError { get { return ResourceManager.GetString("AuthorizationHostError", Culture); } }
        public static string AuthorizationLicError { get { return ResourceManager.GetString("AuthorizationLicError", Culture); } }
        public static string AuthorizationLicSuggestion { get { return ResourceManager.GetString("AuthorizationLicSuggestion", Culture); } }
        public static string AuthorizationSuggestion { get { return ResourceManager.GetString("AuthorizationSuggestion", Culture); } }
        public static string Calls { get { return ResourceManager.GetString("Calls", Culture); } }
        public static string Camera { get { return ResourceManager.GetString("Camera", Culture); } }
        public static string Cancel { get { return ResourceManager.GetString("Cancel", Culture); } }
        public static string Car { get { return ResourceManager.GetString("Car", Culture); } }
        public static string CloseApp { get { return ResourceManager.GetString("CloseApp", Culture); } }
        public static string CloseAppQuestion { get { return ResourceManager.GetString("CloseAppQuestion", Culture); } }
        public static string Compact { get { return ResourceManager.GetString("Compact", Culture); } }
        public static string Connect { get { return ResourceManager.GetString("Connect", Culture); } }
        public static string ConnectToServer { get { return ResourceManager.GetString("ConnectToServer", Culture); } }
        public static string Connected { get { return ResourceManager.GetString("Connected", Culture); } }
        public static string ConnectingToError { get { return ResourceManager.GetString("ConnectingToError", Culture); } }
        public static string ConnectingToSuggestion { get { return ResourceManager.GetString("ConnectingToSuggestion", Culture); } }
        public static string ControlPanelNoRights { get { return ResourceManager.GetString("ControlPanelNoRights", Culture); } }
        public static string ControlPanelNoRightsSugg { get { return ResourceManager.GetString("ControlPanelNoRightsSugg", Culture); } }
        public static string CreateGroup { get { return ResourceManager.GetString("CreateGroup", Culture); } }
        public static string CreateLift { get { return ResourceManager.GetString("CreateLift", Culture); } }
        public static string CreateRole { get { return ResourceManager.GetString("CreateRole", Culture); } }
        public static string CreateUser { get { return ResourceManager.GetString("CreateUser", Culture); } }
        public static string CurrentUser { get { return ResourceManager.GetString("CurrentUser", Culture); } }
        public static string DB_UNKNOWN { get { return ResourceManager.GetString("DB_UNKNOWN", Culture); } }
        public static string DateTimeType { get { return ResourceManager.GetString("DateTimeType", Culture); } }
        public static string DateType { get { return ResourceManager.GetString("DateType", Culture); } }
        public static string DbHasErrors { get { return ResourceManager.GetString("DbHasErrors", Culture); } }
        public static string Deactivation { get { return ResourceManager.GetString("Deactivation", Culture); } }
        public static string DeleteGroup { get { return ResourceManager.GetString("DeleteGroup", Culture); } }
        public static string DeleteLift { get { return ResourceManager.GetString("DeleteLift", Culture); } }
        public static string DeleteRole { get { return ResourceManager.GetString("DeleteRole", Culture); } }
        public static string DeleteUser { get { return ResourceManager.GetString("DeleteUser", Culture); } }
        public static string EmailServerMenu { get { return ResourceManager.GetString("EmailServerMenu", Culture); } }
        public static string ExportUnderlineE { get { return ResourceManager.GetString("ExportUnderlineE", Culture); } }
        public static string FindViewContinue { get { return ResourceManager.GetString("FindViewContinue", Culture); } }
        public static string FindViewFind { get { return ResourceManager.GetString("FindViewFind", Culture); } }
        public static string FindViewNotFound { get { return ResourceManager.GetString("FindViewNotFound", Culture); } }
        public static string FindViewNotFoundSolution { get { return ResourceManager.GetString("FindViewNotFoundSolution", Culture); } }
        public static string Fireman { get { return ResourceManager.GetString("Fireman", Culture); } }
        public static string FiremanCar { get { return ResourceManager.GetString("FiremanCar", Culture); } }
        public static string FitToPageBody { get { return ResourceManager.GetString("FitToPageBody", Culture); } }
        public static string FitToPageHead { get { return ResourceManager.GetString("FitToPageHead", Culture); } }
        public static string Groups { get { return ResourceManager.GetString("Groups", Culture); } }
        public static string Host { get { return ResourceManager.GetString("Host", Culture); } }
        public static string HwSetup { get { return ResourceManager.GetString("HwSetup", Culture); } }
        public static string HwSetupForCu { get { return ResourceManager.GetString("HwSetupForCu", Culture); } }
        public static string HwSetupViewModelStartCheckingError { get { return ResourceManager.GetString("HwSetupViewModelStartCheckingError", Culture); } }
        public static string HwSetupViewModelStartCheckingErrorSugg { get { return ResourceManager.GetString("HwSetupViewModelStartCheckingErrorSugg", Culture); } }
        public static string ImportUnderlineM { get { return ResourceManager.GetString("ImportUnderlineM", Culture); } }
        public static string InCall { get { return ResourceManager.GetString("InCall", Culture); } }
        public static string IncompatibleOpponentVersion { get { return ResourceManager.GetString("IncompatibleOpponentVersion", Culture); } }
        public static string IncompatibleOpponentVersionSuggestion { get { return ResourceManager.GetString("IncompatibleOpponentVersionSuggestion", Culture); } }
        public static string IntegerType { get { return ResourceManager.GetString("IntegerType", Culture); } }
        public static string Intercom { get { return ResourceManager.GetString("Intercom", Culture); } }
        public static string Intercoms { get { return ResourceManager.GetString("Intercoms", Culture); } }
        public static string Interrupt { get { return ResourceManager.GetString("Interrupt", Culture); } }
        public static string InvalidTimeFormat { get { return ResourceManager.GetString("InvalidTimeFormat", Culture); } }
        public static string InvalidValue { get { return ResourceManager.GetString("InvalidValue", Culture); } }
        public static string Ipv4Type { get { return ResourceManager.GetString("Ipv4Type", Culture); } }
        public static string Ipv6Type { get { return ResourceManager.GetString("Ipv6Type", Culture); } }
        public static string L8_LN_SYS_ERROR_FLAG_UNIT_MISSING { get { return ResourceManager.GetString("L8_LN_SYS_ERROR_FLAG_UNIT_MISSING", Culture); } }
        public static string LIP_LN_SYS_ERROR_FLAG_IP_UNAVAILABLE { get { return ResourceManager.GetString("LIP_LN_SYS_ERROR_FLAG_IP_UNAVAILABLE", Culture); } }
        public static string LIP_LN_SYS_ERROR_FLAG_LIFT_SERVER_CONNECTION { get { return ResourceManager.GetString("LIP_LN_SYS_ERROR_FLAG_LIFT_SERVER_CONNECTION", Culture); } }
        public static string LIP_LN_SYS_ERROR_FLAG_LINK_DOWN { get { return ResourceManager.GetString("LIP_LN_SYS_ERROR_FLAG_LINK_DOWN", Culture); } }
        public static string LIP_LN_SYS_ERROR_FLAG_SIP_REGISTATION { get { return ResourceManager.GetString("LIP_LN_SYS_ERROR_FLAG_SIP_REGISTATION", Culture); } }
        public static string LN_SYS_ERROR_FLAG_ALARM_BUTTON_STUCK { get { return ResourceManager.GetString("LN_SYS_ERROR_FLAG_ALARM_BUTTON_STUCK", Culture); } }
        public static string LN_SYS_ERROR_FLAG_AUDIO_SELFTEST { get { return ResourceManager.GetString("LN_SYS_ERROR_FLAG_AUDIO_SELFTEST", Culture); } }
        public static string LN_SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN { get { return ResourceManager.GetString("LN_SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN", Culture); } }
        public static string LN_SYS_ERROR_FLAG_CONFIGURATION { get { return ResourceManager.GetString("LN_SYS_ERROR_FLAG_CONFIGURATION", Culture); } }
        public static string LN_SYS_ERROR_FLAG_SYS_FILES_MISSING { get { return ResourceManager.GetString("LN_SYS_ERROR_FLAG_SYS_FILES_MISSING", Culture); } }
        public static string LanguageChangeMessage { get { return ResourceManager.GetString("LanguageChangeMessage", Culture); } }
        public static string LanguageChangeSolution { get { return ResourceManager.GetString("LanguageChangeSolution", Culture); } }
        public static string LanguageChangeTitle { get { return ResourceManager.GetString("LanguageChangeTitle", Culture); } }
        public static string LiftsSurveillanceEnd { get { return ResourceManager.GetString("LiftsSurveillanceEnd", Culture); } }
        public static string LiftsSurveillanceHintUnknown { get { return ResourceManager.GetString("LiftsSurveillanceHintUnknown", Culture); } }
        public static string LiftsSurveillanceStart { get { return ResourceManager.GetString("LiftsSurveillanceStart", Culture); } }
        public static string LnLogsRepositoryOpeningBusyString { get { return ResourceManager.GetString("LnLogsRepositoryOpeningBusyString", Culture); } }
        public static string LogView_find { get { return ResourceManager.GetString("LogView_find", Culture); } }
        public static string LogView_findnext { get { return ResourceManager.GetString("LogView_findnext", Culture); } }
        public static string Logout { get { return ResourceManager.GetString("Logout", Culture); } }
        public static string LogoutAlert { get { return ResourceManager.GetString("LogoutAlert", Culture); } }
        public static string LogoutQuestion { get { return ResourceManager.GetString("LogoutQuestion", Culture); } }
        public static string LogsViewErrorWhileDownloading { get { return ResourceManager.GetString("LogsViewErrorWhileDownloading", Culture); } }
        public static string LogsViewErrorWhileDownloadingSugg { get { return ResourceManager.GetString("LogsViewErrorWhileDownloadingSugg", Culture); } }
        public static string LongIntegerType { get { return ResourceManager.GetString("LongIntegerType", Culture); } }
        public static string LongTimeFormat { get { return ResourceManager.GetString("LongTimeFormat", Culture); } }
        public static string MachineRoom { get { return ResourceManager.GetString("MachineRoom", Culture); } }
        public static string MainMenuConfiguration { get { return ResourceManager.GetString("MainMenuConfiguration", Culture); } }
        public static string MainMenuOpenLogs { get { return ResourceManager.GetString("MainMenuOpenLogs", Culture); } }
        public static string MainMenuReadLogs { get { return ResourceManager.GetString("MainMenuReadLogs", Culture); } }
        public static string MainMenuSaveLogs { get { return ResourceManager.GetString("MainMenuSaveLogs", Culture); } }
        public static string MainMenuViewModel_Navigator_AccessErrorMessage { get { return ResourceManager.GetString("MainMenuViewModel_Navigator_AccessErrorMessage", Culture); } }
        public static string MainMenuViewModel_Navigator_AccessErrorSolution { get { return ResourceManager.GetString("MainMenuViewModel_Navigator_AccessErrorSolution", Culture); } }
        public static string MainMenuViewModel_Navigator_AccessErrorTitle { get { return ResourceManager.GetString("MainMenuViewModel_Navigator_AccessErrorTitle", Culture); } }
        public static string MainMenu_LoadCallsFromArchive { get { return ResourceManager.GetString("MainMenu_LoadCallsFromArchive", Culture); } }
        public static string Map { get { return ResourceManager.GetString("Map", Culture); } }
        public static string MenuAbout { get { return ResourceManager.GetString("MenuAbout", Culture); } }
        public static string MenuCzech { get { return ResourceManager.GetString("MenuCzech", Culture); } }
        public static string MenuEnglish { get { return ResourceManager.GetString("MenuEnglish", Culture); } }
        public static string MenuExit { get { return ResourceManager.GetString("MenuExit", Culture); } }
        public static string MenuFile { get { return ResourceManager.GetString("MenuFile", Culture); } }
        public static string MenuGeneral { get { return ResourceManager.GetString("MenuGeneral", Culture); } }
        public static string MenuHelp { get { return ResourceManager.GetString("MenuHelp", Culture); } }
        public static string MenuLanguage { get { return ResourceManager.GetString("MenuLanguage", Culture); } }
        public static string MenuSave { get { return ResourceManager.GetString("MenuSave", Culture); } }
        public static string MenuTemplates { get { return ResourceManager.GetString("MenuTemplates", Culture); } }
        public static string No { get { return ResourceManager.GetString("No", Culture); } }
        public static string Ok { get { return ResourceManager.GetString("Ok", Culture); } }
        public static string OpenFileDialogLogsFilter { get { return ResourceManager.GetString("OpenFileDialogLogsFilter", Culture); } }
        public static string OpenNewWindow { get { return ResourceManager.GetString("OpenNewWindow", Culture); } }
        public static string OutGet { get { return ResourceManager.GetString("OutGet", Culture); } }
        public static string Password { get { return ResourceManager.GetString("Password", Culture); } }
        public static string PasswordType { get { return ResourceManager.GetString("PasswordType", Culture); } }
        public static string Port { get { return ResourceManager.GetString("Port", Culture); } }
        public static string ProductStatisticsEnable { get { return ResourceManager.GetString("ProductStatisticsEnable", Culture); } }
        public static string ProductStatisticsText { get { return ResourceManager.GetString("ProductStatisticsText", Culture); } }
        public static string ProductStatisticsWindowTitle { get { return ResourceManager.GetString("ProductStatisticsWindowTitle", Culture); } }
        public static string ProtocolVersionError { get { return ResourceManager.GetString("ProtocolVersionError", Culture); } }
        public static string ProtocolVersionErrorSugg { get { return ResourceManager.GetString("ProtocolVersionErrorSugg", Culture); } }
        public static string Ready { get { return ResourceManager.GetString("Ready", Culture); } }
        public static string ReqAndMissing { get { return ResourceManager.GetString("ReqAndMissing", Culture); } }
        public static string ReqAndOk { get { return ResourceManager.GetString("ReqAndOk", Culture); } }
        public static string RequiredAndConnected { get { return ResourceManager.GetString("RequiredAndConnected", Culture); } }
        public static string RequiredAndInCall { get { return ResourceManager.GetString("RequiredAndInCall", Culture); } }
        public static string RequiredAndReady { get { return ResourceManager.GetString("RequiredAndReady", Culture); } }
        public static string RequiredAndUpgradin { get { return ResourceManager.GetString("RequiredAndUpgradin", Culture); } }
        public static string RescueEnd { get { return ResourceManager.GetString("RescueEnd", Culture); } }
        public static string ResetFilters { get { return ResourceManager.GetString("ResetFilters", Culture); } }
        public static string Roles { get { return ResourceManager.GetString("Roles", Culture); } }
        public static string SaveDataConfirmation { get { return ResourceManager.GetString("SaveDataConfirmation", Culture); } }
        public static string SaveDataConfirmationSugg { get { return ResourceManager.GetString("SaveDataConfirmationSugg", Culture); } }
        public static string SavingDb { get { return ResourceManager.GetString("SavingDb", Culture); } }
        public static string SendSMS { get { return ResourceManager.GetString("SendSMS", Culture); } }
        public static string SendSysMsg { get { return ResourceManager.GetString("SendSysMsg", Culture); } }
        public static string Server_MainWindowViewModel_License { get { return ResourceManager.GetString("Server_MainWindowViewModel_License", Culture); } }
        public static string Server_PlansManagerView_AddPlan { get { return ResourceManager.GetString("Server_PlansManagerView_AddPlan", Culture); } }
        public static string Server_PlansManagerView_ChangePlan { get { return ResourceManager.GetString("Server_PlansManagerView_ChangePlan", Culture); } }
        public static string Server_PlansManagerView_DeletePlan { get { return ResourceManager.GetString("Server_PlansManagerView_DeletePlan", Culture); } }
        public static string Server_PlansManagerView_PlansManager { get { return ResourceManager.GetString("Server_PlansManagerView_PlansManager", Culture); } }
        public static string Server_PlansManagerView_SaveOnDisk { get { return ResourceManager.GetString("Server_PlansManagerView_SaveOnDisk", Culture); } }
        public static string Server_RoleDetailView_CallServer { get { return ResourceManager.GetString("Server_RoleDetailView_CallServer", Culture); } }
        public static string Server_RoleDetailView_LogsAlarmCalls { get { return ResourceManager.GetString("Server_RoleDetailView_LogsAlarmCalls", Culture); } }
        public static string Server_RoleDetailView_LogsCheckingCalls { get { return ResourceManager.GetString("Server_RoleDetailView_LogsCheckingCalls", Culture); } }
        public static string Server_RoleDetailView_LogsErrorCalls { get { return ResourceManager.GetString("Server_RoleDetailView_LogsErrorCalls", Culture); } }
        public static string Server_RoleDetailView_LogsOutgoingCalls { get { return ResourceManager.GetString("Server_RoleDetailView_LogsOutgoingCalls", Culture); } }
        public static string Server_StorageManagerView_Storagemanager { get { return ResourceManager.GetString("Server_StorageManagerView_Storagemanager", Culture); } }
        public static string Server_SurveillanceView_GlobalMapSurveillance { get { return ResourceManager.GetString("Server_SurveillanceView_GlobalMapSurveillance", Culture); } }
        public static string Server_SurveillanceView_IntercomSurveillance { get { return ResourceManager.GetString("Server_SurveillanceView_IntercomSurveillance", Culture); } }
        public static string Server_SurveillanceView_RefreshLifts { get { return ResourceManager.GetString("Server_SurveillanceView_RefreshLifts", Culture); } }
        public static string Shaft { get { return ResourceManager.GetString("Shaft", Culture); } }
        public static string ShaftAntivandal { get { return ResourceManager.GetString("ShaftAntivandal", Culture); } }
        public static string ShortTimeFormat { get { return ResourceManager.GetString("ShortTimeFormat", Culture); } }
        public static string StatusCall { get { return ResourceManager.GetString("StatusCall", Culture); } }
        public static string StringType { get { return ResourceManager.GetString("StringType", Culture); } }
        public static string Surveillance { get { return ResourceManager.GetString("Surveillance", Culture); } }
        public static string TelephoneNrType { get { return ResourceManager.GetString("TelephoneNrType", Culture); } }
        public static string TimeIntervalType { get { return ResourceManager.GetString("TimeIntervalType", Culture); } }
        public static string TimeType { get { return ResourceManager.GetString("TimeType", Culture); } }
        public static string UndoAll { get { return ResourceManager.GetString("UndoAll", Culture); } }
        public static string UndoAllConfirm { get { return ResourceManager.GetString("UndoAllConfirm", Culture); } }
        public static string UndoAllProgress { get { return ResourceManager.GetString("UndoAllProgress", Culture); } }
        public static string Unknown { get { return ResourceManager.GetString("Unknown", Culture); } }
        public static string Upgrading { get { return ResourceManager.GetString("Upgrading", Culture); } }
        public static string UsbPassword { get { return ResourceManager.GetString("UsbPassword", Culture); } }
        public static string Username { get { return ResourceManager.GetString("Username", Culture); } }
        public static string Users { get { return ResourceManager.GetString("Users", Culture); } }
        public static string Yes { get { return ResourceManager.GetString("Yes", Culture); } }
        public static string ZoomIn { get { return ResourceManager.GetString("ZoomIn", Culture); } }
        public static string ZoomOut { get { return ResourceManager.GetString("ZoomOut", Culture); } }
    }
}
