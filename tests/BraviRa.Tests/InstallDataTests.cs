/*
 * Unit tests pinning down how BundlePackageList and BundlePackage match ids: lookups and duplicate
 * checks compare by substring, and a package refuses a feature that carries another package's id.
 */
using Setup.Bootstrapper.InstallData;
using Xunit;

namespace BraviRa.Tests
{
    public class InstallDataTests
    {
        [Fact]
        public void BundlePackageList_FindsBySubstring_AndRefusesAnIdAnExistingOneContains()
        {
            var list = new BundlePackageList();
            Assert.True(list.AddBundlePackage(new BundlePackage { PackageId = "CadkonPlus_package" }));
            Assert.True(list.AddBundlePackage(new BundlePackage { PackageId = "CadkonPlusCzPatch_package" }));

            // Only the second stored id contains the searched text, so FindBundlePackage returns
            // that entry; text that no stored id contains gives null.
            Assert.Same(list[1], list.FindBundlePackage("CadkonPlusCz"));
            Assert.Null(list.FindBundlePackage("AbProtect_package"));

            // "CadkonPlusCzPatch_package" contains it, so it counts as already there.
            Assert.False(list.AddBundlePackage(new BundlePackage { PackageId = "CzPatch_package" }));
            // Accepted because no stored id contains this one: the stored id that comes closest
            // has Patch between the shared prefix and the underscore.
            Assert.True(list.AddBundlePackage(new BundlePackage { PackageId = "CadkonPlusCz_package" }));
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void AddMsiFeature_RefusesAFeatureAlreadyThere_AndOneOfAnotherPackage()
        {
            var package = new BundlePackage { PackageId = "CadkonPlus_package" };

            Assert.True(package.AddMsiFeature(new MsiFeature { PackageId = "CadkonPlus_package", FeatureId = "CadkonBasicFeature" }));
            Assert.False(package.AddMsiFeature(new MsiFeature { PackageId = "CadkonPlus_package", FeatureId = "CadkonBasicFeature" }));
            Assert.False(package.AddMsiFeature(new MsiFeature { PackageId = "AbProtect_package", FeatureId = "CadkonArchFeature" }));

            // FindMsiFeature also matches by substring; the feature refused for its other package
            // id was never stored, so looking it up gives null.
            Assert.NotNull(package.FindMsiFeature("CadkonBasic"));
            Assert.Null(package.FindMsiFeature("CadkonArchFeature"));
        }
    }
}
