/*
 * Plain data record for one MSI feature: its ID, its owning package ID, and its current and
 * requested states, both marked with a DefaultValue of FeatureState.Unknown.
 */
using System.ComponentModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


namespace Setup.Bootstrapper.InstallData
{
    public class MsiFeature
    {
        public string FeatureId { get; set; }
        public string PackageId { get; set; }

        [DefaultValue(FeatureState.Unknown)]
        public FeatureState State { get; set; }

        [DefaultValue(FeatureState.Unknown)]
        public FeatureState RequestedState { get; set; } 
    }
}
