/*
 * Checks the static ResourceResolver's token expansion and the two framework providers. A
 * {res:name, type, assembly} token is replaced by a resource from a test resource class, and a
 * {ver:assembly} token by that assembly's version. Text without tokens passes through, and
 * failures surface as ResourceException. The provider tests cover placeholder defaults, change
 * events that fire only on an actual change, and directory defaults derived from the info
 * provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Solrolin.Framework;
using Xunit;

namespace Solrolin.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// The resource name, the resource class and its assembly, in that order. The assertions
        /// below show that it resolves to "Back end".
        /// </summary>
        private const string ProductName = "{res:ProductName, Solrolin.Tests.TestResources, Solrolin.Tests}";

        [Fact]
        public void ResolvesResAndVerTokens()
        {
            // A token embedded in text is replaced in place, and the surrounding text is kept.
            Assert.Equal("Welcome to Back end!", ResourceResolver.ResolveString("Welcome to " + ProductName + "!"));
            Assert.Equal("Back end", ResourceResolver.ResolveObject(ProductName));
            Assert.Equal("no token", ResourceResolver.ResolveString("no token"));

            var framework = typeof(ResourceResolver).Assembly.GetName();
            // The framework assembly's full name is used so the expected version can be read
            // directly from it.
            var version = "{ver:" + framework.FullName + "}";
            Assert.Equal(framework.Version.ToString(), ResourceResolver.ResolveString(version));
            // ResolveStream yields the same resolved text, readable as a stream.
            using (var reader = new StreamReader(ResourceResolver.ResolveStream(version)))
                Assert.Equal(framework.Version.ToString(), reader.ReadToEnd());
            // An assembly that cannot be found leaves the name itself.
            Assert.Equal("Missing.Assembly", ResourceResolver.ResolveString("{ver:Missing.Assembly}"));
        }

        [Fact]
        public void AResourceThatCannotBeResolvedRaisesResourceException()
        {
            var missing = Assert.Throws<ResourceException>(() => ResourceResolver.ResolveString("{res:Unknown, Solrolin.Tests.TestResources, Solrolin.Tests}"));
            Assert.Contains("Unknown", missing.Message);
            // The outer exception names the missing resource and wraps another ResourceException.
            Assert.IsType<ResourceException>(missing.InnerException);

            Assert.Throws<ResourceException>(() => ResourceResolver.ResolveObject("{res:ProductName, Solrolin.Tests.TestResources, No.Such.Assembly}"));
            // A token no resolver answers to.
            Assert.Throws<ResourceException>(() => ResourceResolver.ResolveObject("{xyz:ProductName}"));
            // The stream variant's message quotes the token it could not resolve.
            Assert.Contains("stream resource '{xyz:a}'", Assert.Throws<ResourceException>(() => ResourceResolver.ResolveStream("{xyz:a}")).Message);
        }

        [Fact]
        public void InfoProviderHoldsPlaceholdersUntilSetAndResolvesTokens()
        {
            var info = new FrameworkApplicationInfoProvider();
            var changed = new List<string>();
            info.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Unset values read back as their property name in angle brackets, and reading them
            // raises no events.
            Assert.Equal("<ApplicationName>", info.ApplicationName);
            Assert.Equal("<ApplicationVendorDisplayName>", info.ApplicationVendorDisplayName);
            Assert.Empty(changed);

            // Setters return the provider so they can be chained, and a token passed in is
            // resolved at the time it is set.
            info.SetApplicationDisplayName(ProductName).SetApplicationVendorName("Vendor");
            Assert.Equal("Back end", info.ApplicationDisplayName);
            Assert.Equal("Back end", info.Infos["ApplicationDisplayName"]);
            // Setting the vendor name to its current value raises no second event, so only two
            // names are recorded.
            info.ApplicationVendorName = "Vendor";
            Assert.Equal(new[] { "ApplicationDisplayName", "ApplicationVendorName" }, changed);
        }

        [Fact]
        public void DirectoryProviderWorksOutDefaultsFromTheInfoProvider()
        {
            // The first and third arguments, "App" and "Vendor", are the ones the directory
            // defaults below are built from.
            var info = new FrameworkApplicationInfoProvider("App", "Application", "Vendor", "The vendor");
            var directories = new FrameworkDirectoryProvider(info);
            var changed = new List<string>();
            directories.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            var root = directories.ApplicationRootDirectory;
            Assert.True(Directory.Exists(root));
            Assert.Equal(root, directories.DataDirectory);
            Assert.Equal(Path.GetTempPath(), directories.TempDirectory);
            // The expected storage area is the vendor folder, then the application folder, under
            // local application data.
            var userArea = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Trim(), Path.Combine("Vendor", "App"));
            Assert.Equal(userArea, directories.UserRelatedStorageArea);
            Assert.Equal(Path.Combine(userArea, "Logfiles"), directories.SessionLoggingDirectory);

            directories.XmlSchemaDirectory = "/schemas";
            // The second identical assignment is ignored, so only one change event is recorded.
            directories.XmlSchemaDirectory = "/schemas";
            Assert.Equal(new[] { "XmlSchemaDirectory" }, changed);
            // An empty directory path is rejected.
            Assert.Throws<ArgumentException>(() => directories.DataDirectory = "");

            directories.Init();
            // Init fills the dictionary with all ten directories, keeping any value that was
            // overridden before it ran.
            Assert.Equal(10, directories.Directories.Count);
            Assert.Equal("/schemas", directories.Directories["XmlSchemaDirectory"]);
        }
    }
}
