/*
 * Test that scans the project's C# and XAML sources for resource keys written as literals and
 * checks that the English, Czech and Polish language dictionaries each define every one of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace BraviRa.Tests
{
    public class LanguageDictionaryTests
    {
        // GetTextFromRes and GetLicenceFile throw for a key that the merged dictionary lacks, which
        // leaves the wizard without texts; a DynamicResource without its key shows nothing.
        [Fact]
        public void EachLanguageDictionary_HoldsEveryKeyTheCodeReads()
        {
            string src = AppContext.BaseDirectory;
            // Climbs from the test output folder until one holding src/BraviRa.csproj appears;
            // past the root GetDirectoryName returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(src, "src", "BraviRa.csproj")))
                src = Path.GetDirectoryName(src);
            src = Path.Combine(src, "src");

            var read = new HashSet<string>();
            // Only top-level files are searched, and only keys given as string literals match,
            // e.g. GetTextFromRes("StrBtnNext") yields StrBtnNext.
            foreach (string file in Directory.GetFiles(src, "*.cs"))
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"(?:GetTextFromRes|pageSwitcher\.FindResource)\(""(\w+)""\)"))
                    read.Add(m.Groups[1].Value);
            foreach (string file in Directory.GetFiles(src, "*.xaml"))
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"DynamicResource (\w+)"))
                    read.Add(m.Groups[1].Value);
            // These keys must be found, so a scan that matched nothing cannot pass the check
            // below.
            Assert.Contains("StrTitleMainWindow", read);
            Assert.Contains("FileName_LicenceAgreementRtf", read);
            Assert.Contains("StrBtnNext", read);

            XName key = XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml") + "Key";
            foreach (string language in new[] { "en-US", "cs-CZ", "pl-PL" })
            {
                // Each direct child of the dictionary root gives its x:Key; Except tolerates
                // dictionary keys that no code reads.
                var keys = XDocument.Load(Path.Combine(src, "Resources", "Lang." + language + ".xaml")).Root
                    .Elements().Select(e => (string)e.Attribute(key));
                Assert.Empty(read.Except(keys));
            }
        }
    }
}
