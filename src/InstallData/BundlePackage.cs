/*
 * Tracks per-package installer state. Each BundlePackage holds its state, its request flags and
 * its MsiFeature entries, and BundlePackageList collects the packages. Both add methods search by
 * ID first and return false without adding when a match exists. The lookups match by substring
 * through Contains and return the first hit in insertion order, or null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Setup.Bootstrapper.InstallData
{
    public class BundlePackage
    {
        public string PackageId { get; set; }

        [DefaultValue(PackageState.Unknown)]
        public PackageState State { get; set; }

        [DefaultValue(false)]
        public bool IsEditRequestState { get; set; }

        [DefaultValue(false)]
        public bool RequestedPresent { get; set; }

        /// <summary>
        /// Features enter only through AddMsiFeature, so this list keeps its duplicate and
        /// package-ownership checks.
        /// </summary>
        List<MsiFeature> features = new List<MsiFeature>();

        /// <summary>
        /// A feature is accepted only when its PackageId contains this package's ID. For example, a
        /// feature from "CadkonPlusCz_package" is rejected by a package whose ID is
        /// "CadkonPlusEn_package".
        /// </summary>
        public bool AddMsiFeature(MsiFeature msiFeature)
        {
            //if not already exist
            if (FindMsiFeature(msiFeature.FeatureId) == null && msiFeature.PackageId.Contains(PackageId))
            {
                features.Add(msiFeature);
                return true;
            }
            return false;
        }

        public MsiFeature FindMsiFeature(string featureId)
        {
            foreach (MsiFeature feature in features)
            {
                // Substring match: searching for "User" returns a feature whose ID is "UserData".
                if (feature.FeatureId.Contains(featureId))
                {
                    return feature;
                }
            }
            return null;
        }
    }

    public class BundlePackageList : List<BundlePackage>
    {
        public bool AddBundlePackage(BundlePackage bundlePackage)
        {
            //if not already exist
            if (FindBundlePackage(bundlePackage.PackageId) == null)
            {
                this.Add(bundlePackage);

                return true;
            }
            return false;
        }

        public BundlePackage FindBundlePackage(string packageId)
        {
            foreach (BundlePackage bundlePackage in this)
            {
                // As in FindMsiFeature, the first substring hit wins, and a null packageId makes
                // Contains throw.
                if (bundlePackage.PackageId.Contains(packageId))
                {
                    return bundlePackage;
                }
            }
            return null;
        }
    }
}
