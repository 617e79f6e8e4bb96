/*
 * Gathers detection flags for three fixed older base releases, the current install and hotfix, and
 * any number of newer install or hotfix bundles. Callers mark the fixed entries through their
 * isDetected fields, feed newer bundles through the two Add methods and set IsInstalled, and only
 * then call GetInstallStateFromDetectBundles. That method reads the model's patch flags and launch
 * action and returns the first state whose condition holds. The id lookups let later code find a
 * newer bundle again by its bundle id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BraviRa = Setup.Bootstrapper.CadkonPlusBA;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Collects detection results for related bundles and reduces them to one InstallationState.
    /// Field initializers read engine variables, so BraviRa.Model.Engine must exist before
    /// construction.
    /// </summary>
    public class RelatedBundleManager {
        public enum BundleType {
            install,
            hotfix
        }

        /// <summary>
        /// One bundle entry: the version text, its parsed Version used for ordering, a detection
        /// flag that starts false, and the bundle id used by the lookup methods.
        /// </summary>
        public class CkBundleData {
            public bool isDetected;
            public Version ckVersion;
            public string ckVersionStr;
            public string bundleId;
            /// <summary>
            /// Placeholder version text that SetVersion replaces with the running bundle's
            /// WixBundleVersion engine variable.
            /// </summary>
            public const string currentVersionDef = "CURVER";

            /// <summary>
            /// Fixed entries built here get an empty id, so they are reached through their fields,
            /// not through the id lookups.
            /// </summary>
            public CkBundleData(string version, BundleType bundleType) {
                this.isDetected = false;
                this.bundleId = "";
                this.SetVersion(version);
            }

            public CkBundleData(string version, BundleType bundleType, string bundleId) {
                this.isDetected = false;
                this.bundleId = bundleId;
                this.SetVersion(version);
            }

            public void SetVersion(string version) {
                ckVersionStr = version;
                if (string.Equals(currentVersionDef, ckVersionStr)) {
                    if (BraviRa.Model.Engine.StringVariables.Contains("WixBundleVersion")) {
                        ckVersionStr = BraviRa.Model.Engine.StringVariables["WixBundleVersion"];
                    }
                    else {
                        ckVersionStr = "";
                    }
                }
                ckVersion = new Version(ckVersionStr);
            }
        }

        /// <summary>
        /// Set by the caller before the state is computed; when true it decides the result ahead of
        /// every detection flag in both branches.
        /// </summary>
        public bool IsInstalled;
        /// <summary>
        /// Older base releases tested by name in the state chain; their isDetected is set from
        /// outside when the engine reports them.
        /// </summary>
        public CkBundleData CkInstall_Ver6_0_0021 = new CkBundleData("6.0.0021.0", BundleType.install);
        public CkBundleData CkInstall_Ver6_1_0007 = new CkBundleData("6.1.0007.0", BundleType.install);
        public CkBundleData CkInstall_Ver6_2_0017 = new CkBundleData("6.2.0017.0", BundleType.install);
        /// <summary>
        /// Both current-version entries resolve the placeholder at construction, so they carry this
        /// bundle's own version.
        /// </summary>
        public CkBundleData CkInstall_VerCurrent = new CkBundleData("CURVER", BundleType.install);
        public CkBundleData CkHotfix_VerCurrent = new CkBundleData("CURVER", BundleType.hotfix);
        /// <summary>
        /// Entries added to these lists are always marked detected, so a non-null newest entry
        /// counts as detected.
        /// </summary>
        public List<CkBundleData> listCkInstall_NewerVer;
        public List<CkBundleData> listCkHotfix_NewerVer;

        public RelatedBundleManager() {
            listCkInstall_NewerVer = new List<CkBundleData>();
            listCkHotfix_NewerVer = new List<CkBundleData>();
        }

        /// <summary>
        /// Patch bundles and install bundles follow separate chains, and within each the first
        /// matching check wins, so reordering the checks changes the result. For example, a patch
        /// that is not installed, with no newer bundles, no current base, not a special hotfix and
        /// only 6.1.0007 detected passes every check down to dsHotfix_ReadyToInstall.
        /// </summary>
        public InstallationViewModel.InstallationState GetInstallStateFromDetectBundles() {
            CkBundleData mostNewerInstallVersion = GetLatestVersionInstallDetect();
            CkBundleData mostNewerHotfixVersion = GetLatestVersionHotfixDetect();
            
            if (BraviRa.Model.BundleIsPatch) {
                // Uninstall of an installed patch is tested before the plain installed check,
                // which would otherwise catch it.
                if (IsInstalled && (BraviRa.Model.Command.Action == LaunchAction.Uninstall)) {
                    return InstallationViewModel.InstallationState.dsHotfix_Uninstall;
                }

                if (IsInstalled) {
                    return InstallationViewModel.InstallationState.dsHotfix_DetectedPresent;
                }

                if (mostNewerHotfixVersion != null && mostNewerHotfixVersion.isDetected) {
                    return InstallationViewModel.InstallationState.dsHotfix_DetectedNewerHotfixVersion;
                }

                if (mostNewerInstallVersion != null && mostNewerInstallVersion.isDetected) {
                    return InstallationViewModel.InstallationState.dsHotfix_DetectedNewerBaseVersion;
                }

                if (CkInstall_VerCurrent.isDetected) {
                    return InstallationViewModel.InstallationState.dsHotfix_DetectedActualBaseVersion;
                }

                // A special hotfix accepts only the 6.2.0017 base; when that base is present the
                // general check below also passes.
                if (BraviRa.Model.BundleIsSpecHotfix && (CkInstall_Ver6_2_0017.isDetected == false)) {
                    return InstallationViewModel.InstallationState.dsHotfix_NoDetectedBaseVersion;
                }

                // For an ordinary hotfix any one of the three older bases is enough.
                if ((CkInstall_Ver6_0_0021.isDetected == false) &&
                    (CkInstall_Ver6_1_0007.isDetected == false) &&
                    (CkInstall_Ver6_2_0017.isDetected == false)) {
                    return InstallationViewModel.InstallationState.dsHotfix_NoDetectedBaseVersion;
                }

                return InstallationViewModel.InstallationState.dsHotfix_ReadyToInstall;
            }

            // Install chain: newer bundles are tested before the current hotfix and the older
            // bases.
            if (IsInstalled) {
                return InstallationViewModel.InstallationState.dsInst_DetectedPresent;
            }

            if (mostNewerHotfixVersion != null && mostNewerHotfixVersion.isDetected) {
                return InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion;
            }

            if (mostNewerInstallVersion != null && mostNewerInstallVersion.isDetected) {
                return InstallationViewModel.InstallationState.dsInst_DetectNewerVersion;
            }

            if (CkHotfix_VerCurrent.isDetected) {
                return InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion;
            }

            if (CkInstall_Ver6_0_0021.isDetected || CkInstall_Ver6_1_0007.isDetected || CkInstall_Ver6_2_0017.isDetected) {
                return InstallationViewModel.InstallationState.dsInst_DetectOlderVersion;
            }

            return InstallationViewModel.InstallationState.dsInst_ReadyToInstall;
        }

        /// <summary>
        /// Duplicate ids are kept as separate entries.
        /// </summary>
        public void AddToListCkInstall_NewerVer(string version, string bundleId) {
            if (listCkInstall_NewerVer != null) {
                var bundle = new CkBundleData(version, BundleType.install, bundleId);
                bundle.isDetected = true;
                listCkInstall_NewerVer.Add(bundle);
            }
        }

        public void AddToListCkHotfix_NewerVer(string version, string bundleId) {
            if (listCkHotfix_NewerVer != null) {
                var bundle = new CkBundleData(version, BundleType.hotfix, bundleId);
                bundle.isDetected = true;
                listCkHotfix_NewerVer.Add(bundle);
            }
        }

        public CkBundleData GetLatestVersionInstallDetect() {
            CkBundleData result = null;
            foreach (var bundleData in listCkInstall_NewerVer) {
                if ((result == null) || (bundleData.ckVersion > result.ckVersion)) {
                    result = bundleData;
                }
            }
            return result;
        }
        
        public CkBundleData GetLatestVersionHotfixDetect() {
            CkBundleData result = null;
            foreach (var bundleData in listCkHotfix_NewerVer) {
                if ((result == null) || (bundleData.ckVersion > result.ckVersion)) {
                    result = bundleData;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive comparison. With duplicate ids the first added entry is
        /// returned, and null when no id matches.
        /// </summary>
        public CkBundleData GetInstallDetectByBundleId(string bundleId) {
            foreach (var bundleData in listCkInstall_NewerVer) {
                if (string.Equals(bundleId, bundleData.bundleId)) {
                    return bundleData;
                }
            }
            return null;
        }

        public CkBundleData GetHotfixDetectByBundleId(string bundleId) {
            foreach (var bundleData in listCkHotfix_NewerVer) {
                if (string.Equals(bundleId, bundleData.bundleId)) {
                    return bundleData;
                }
            }
            return null;
        }
    }
}
