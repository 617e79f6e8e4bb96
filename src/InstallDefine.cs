/*
 * Shared constants for the bootstrapper: package and feature IDs, bundle variable names, bundle
 * tag values, supported UI cultures, a licence product version and UI timings. Other code uses
 * these names instead of repeating the literals, so a string changed here changes every place that
 * looks the item up. The feature IDs carry notes saying they equal the names in the WiX setup, so
 * those strings and the authoring must be kept in step.
 */
using Setup.Bootstrapper.InstallData;
using System.Linq;


namespace Setup.Bootstrapper
{
    internal class InstallDefine
    {
        /// <summary>
        /// Package IDs come in per-language groups (Cz, En, Pl) with patch, hotfix and database
        /// variants. No ID here is a substring of another, so the Contains-based lookups in
        /// BundlePackageList cannot return one package when another is asked for. Any new ID must
        /// keep that property.
        /// </summary>
        public const string packageId_AdvanceCAD_Cz = "AdvanceCAD_Cz_package";
        public const string packageId_AdvanceCAD_En = "AdvanceCAD_En_package";
        public const string packageId_AdvanceCAD_Pl = "AdvanceCAD_Pl_package";
        public const string packageId_AdvanceCAD_Patch = "AdvanceCAD_Patch_package";
        public const string packageId_CadkonPlus = "CadkonPlus_package";
        public const string packageId_CadkonPlusPatch = "CadkonPlusPatch_package";
        public const string packageId_CadkonPlusHotfix = "CadkonPlusHotfix_package";
        public const string packageId_CadkonCzPlus = "CadkonPlusCz_package";
        public const string packageId_CadkonEnPlus = "CadkonPlusEn_package";
        public const string packageId_CadkonPlPlus = "CadkonPlusPl_package";
        public const string packageId_CadkonCzPlusPatch = "CadkonPlusCzPatch_package";
        public const string packageId_CadkonEnPlusPatch = "CadkonPlusEnPatch_package";
        public const string packageId_CadkonPlPlusPatch = "CadkonPlusPlPatch_package";
        public const string packageId_CadkonPlusDbCz = "CadkonPlusDbCz_package";
        public const string packageId_CadkonPlusDbEn = "CadkonPlusDbEn_package";
        public const string packageId_CadkonPlusDbPl = "CadkonPlusDbPl_package";
        public const string packageId_CadkonPlusDbCzPatch = "CadkonPlusDbCzPatch_package";
        public const string packageId_CadkonPlusDbEnPatch = "CadkonPlusDbEnPatch_package";
        public const string packageId_CadkonPlusDbPlPatch = "CadkonPlusDbPlPatch_package";
        public const string packageId_AbProtect = "AbProtect_package";
        public const string packageId_AbSoftlockCz = "AbSoftlockCz_package";
        public const string packageId_AbSoftlockEn = "AbSoftlockEn_package";
        public const string packageId_AbSoftlockPl = "AbSoftlockPl_package";

        /// <summary>
        /// The five feature IDs are also chosen so that none is contained in another, which matters
        /// for the substring match in FindMsiFeature.
        /// </summary>
        public const string featureId_CkBasic = "CadkonBasicFeature";		// == "CadkonBasicFeature" from Wix InstallSetup
        public const string featureId_CkArch = "CadkonArchFeature";		    // == "CadkonArchFeature" from Wix InstallSetup
        public const string featureId_CkMep = "CadkonMepFeature";			// == "CadkonMepFeature" from Wix InstallSetup
        public const string featureId_UserData = "UserData";				// == "UserData" from Wix InstallSetup
        public const string featureId_Reinstall = "ReinstallFeature";       // == "ReinstallFeature" from Wix InstallSetup

        /// <summary>
        /// Bundle variable names defined by the setup itself, all with the Ck prefix.
        /// </summary>
        public const string variable_CkLanguage = "CkLanguage";
        public const string variable_CkInstallFolder = "CkInstallFolder";
        public const string variable_CkInstallFolderPreviousVer = "CkInstallFolderPreviousVer";
        public const string variable_CkProgramDataFolder = "CkProgramDataFolder";
        public const string variable_CkProgramDataFolderBackup = "CkProgramDataFolderBackup";
        public const string variable_CkSoftlockModules = "CkSoftlockModules";

        /// <summary>
        /// These WixBundle names are variables that the WiX Burn engine provides itself.
        /// CkBundleProductName, by contrast, is a setup-defined variable kept next to them.
        /// </summary>
        public const string variable_LayoutDirectory = "WixBundleLayoutDirectory";
        public const string variable_ProductName = "WixBundleName";
        public const string variable_CkBundleProductName = "CkBundleProductName";
        public const string variable_WixBundleVersion = "WixBundleVersion";
        public const string variable_WixBundleTag = "WixBundleTag";

        /// <summary>
        /// Bundle tag values that tell a normal install from a hotfix. The hotfix kind has two
        /// accepted strings.
        /// </summary>
        public const string bundleTagInstall = "";
        public const string bundleTagHotfix = "Hotfix";
        public const string bundleTagHotfix2 = "CkPatch";

        /// <summary>
        /// .NET culture names for the UI languages, in the order en-US, cs-CZ, pl-PL.
        /// </summary>
        public static readonly string[] supportLangueges = { "en-US", "cs-CZ", "pl-PL" };

        public const int licenceProdVersion = 200;

        /// milliseconds
        public const int timeSplashScreen = 1500;
        /// <summary>
        /// Also in milliseconds: 5000 is five seconds, while timeSplashScreen's 1500 is one and a
        /// half seconds.
        /// </summary>
        public const int timeChangeTitleBar = 5000;
    }
}
