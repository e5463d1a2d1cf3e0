/*
 * Checks that MainWindow.xaml, loaded from the test output directory, has result columns that each
 * bind plainly to a ListViewItemWord property, and that every word in AllWords.Words matches a
 * capitalised label pattern.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace DomainNameGenerator.Tests
{
    public class DomainNameGeneratorTests
    {
        [Fact]
        public void EveryResultColumnBindsToAPropertyOfTheRow()
        {
            // GridViewColumn elements live in this namespace, so a bare name would find none.
            XNamespace wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            var columns = XDocument.Load(Path.Combine(System.AppContext.BaseDirectory, "MainWindow.xaml"))
                .Descendants(wpf + "GridViewColumn").ToList();

            Assert.NotEmpty(columns);
            foreach (var column in columns)
            {
                // A missing attribute becomes "" and fails, as does "{Binding Path=Word}".
                var binding = Regex.Match((string)column.Attribute("DisplayMemberBinding") ?? "", @"^\{Binding (\w+)\}$");
                Assert.True(binding.Success, "column " + column.Attribute("Header") + " has no plain binding");
                Assert.NotNull(typeof(ListViewItemWord).GetProperty(binding.Groups[1].Value));
            }
        }

        [Fact]
        public void EveryListWordIsACapitalisedDomainLabel()
        {
            Assert.NotEmpty(AllWords.Words);
            // For example, "Foo-1" passes and "foo" fails.
            Assert.All(AllWords.Words, word => Assert.Matches("^[A-Z0-9][A-Za-z0-9-]*$", word));
        }
    }
}
