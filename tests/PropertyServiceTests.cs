/*
 * Exercises the property service from end to end. Each test builds a fresh PropertyService and
 * loads named containers backed by XML files in a temp folder for that run. It then changes
 * properties, disposes or unloads the service, and loads the file again to see what reached disk.
 * The tests pin down which save strategy writes on an explicit save and which on unload, which
 * names and paths are refused, and that deletions and whitespace survive a round trip. The last
 * test checks that the Autofac module ties dirty containers to the application shutdown handler.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using Solrolin.Common.Properties;
using Solrolin.Common.Properties.Module;
using Solrolin.Framework;
using Xunit;

namespace Solrolin.Tests
{
    public class PropertyServiceTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance a folder of its own, so a file written by one
        /// test can never be loaded by another. The tests never create the folder themselves.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "solrolin-properties-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The delete is recursive because containers leave XML files inside the folder.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A method named File hides System.IO.File inside this class, which is why the tests spell
        /// out System.IO.File in full.
        /// </summary>
        private string File(string name)
        {
            return Path.Combine(_folder, name + ".xml");
        }

        [Fact]
        public void PropertiesAreSavedToTheContainerFileAndReadBack()
        {
            var file = File("Settings");
            IPropertyService service = new PropertyService();
            // Loading a path with no file behind it gives an empty container that can be filled
            // and later written.
            var container = service.LoadContainer(file, "Settings");
            // A dotted name places the property inside a set named by its prefix. All five Window
            // properties below end up in the Window set that is counted after reloading.
            container.CreateProperty("Window.Width", 800);
            container.CreateProperty("Window.Title", "Main window");
            container.CreateProperty("Window.Opened", new DateTime(2026, 12, 18, 10, 30, 0, DateTimeKind.Utc));
            container.CreateProperty("Window.Zoom", 1.25);
            container.CreateProperty("Window.Id", new Guid("7c9e6679-7425-40de-944b-e07fc1f90ae7"));
            container.CreatePropertySet("Recent.Files");
            // The value is changed after creation, so the reload must give 1024 rather than 800,
            // proving that later edits are written too.
            container.GetProperty<int>("Window.Width").Value = 1024;
            // Disposing the service is what writes the container here, under the strategy that
            // LoadContainer uses by default.
            service.Dispose();

            IPropertyService again = new PropertyService();
            var loaded = again.LoadContainer(file, "Settings");
            Assert.Equal(1024, loaded.GetProperty<int>("Window.Width").Value);
            Assert.Equal("Main window", loaded.GetProperty<string>("Window.Title").Value);
            Assert.Equal(new DateTime(2026, 12, 18, 10, 30, 0, DateTimeKind.Utc), loaded.GetProperty<DateTime>("Window.Opened").Value);
            Assert.Equal(1.25, loaded.GetProperty<double>("Window.Zoom").Value);
            Assert.Equal(new Guid("7c9e6679-7425-40de-944b-e07fc1f90ae7"), loaded.GetProperty<Guid>("Window.Id").Value);
            Assert.True(loaded.HasPropertySet("Recent.Files"));
            Assert.Equal(5, loaded.GetPropertySet("Window").Properties.Count());
            // A freshly loaded container starts clean even though its file holds values.
            Assert.False(loaded.IsDirty);

            using (var stream = System.IO.File.OpenRead(file))
            {
                // A container read from a stream has no path to write back to, so it is given the
                // Never strategy regardless of its contents.
                var copy = again.LoadContainer(stream, "Copy");
                Assert.Equal(ESaveStrategy.Never, copy.SaveStrategy);
                Assert.Equal(1024, copy.GetProperty<int>("Window.Width").Value);
            }
        }

        /// <summary>
        /// The three flags are whether SaveProperties writes a clean container, whether it writes a
        /// dirty one, and whether UnloadContainer writes a dirty one. For example, Explicit writes
        /// on save even when clean but not on unload, while AlwaysIfDirty ignores a clean save.
        /// </summary>
        [Theory]
        [InlineData(ESaveStrategy.Always, true, true, true)]
        [InlineData(ESaveStrategy.AlwaysIfDirty, false, true, true)]
        [InlineData(ESaveStrategy.Explicit, true, true, false)]
        [InlineData(ESaveStrategy.ExplicitIfDirty, false, true, false)]
        [InlineData(ESaveStrategy.Never, false, false, false)]
        public void TheSaveStrategyDecidesWhenTheContainerIsWritten(ESaveStrategy strategy, bool saveWritesClean, bool saveWritesDirty, bool unloadWritesDirty)
        {
            IPropertyService service = new PropertyService();
            var container = service.LoadContainer(File("Clean"), "Clean", strategy);
            service.SaveProperties(container);
            // A clean container has nothing on disk yet, so the file only exists if the strategy
            // wrote regardless of dirtiness.
            Assert.Equal(saveWritesClean, System.IO.File.Exists(File("Clean")));

            container = service.LoadContainer(File("Dirty"), "Dirty", strategy);
            container.CreateProperty("Value", 1);
            Assert.True(container.IsDirty);
            service.SaveProperties(container);
            Assert.Equal(saveWritesDirty, System.IO.File.Exists(File("Dirty")));
            // A write clears the dirty flag, and a skipped write leaves the container dirty.
            Assert.Equal(!saveWritesDirty, container.IsDirty);

            container = service.LoadContainer(File("Unloaded"), "Unloaded", strategy);
            container.CreateProperty("Value", 1);
            service.UnloadContainer(container);
            Assert.Equal(unloadWritesDirty, System.IO.File.Exists(File("Unloaded")));
            // Unloading removes the container from the service whether or not it was written.
            Assert.False(service.HasContainer("Unloaded"));
        }

        [Fact]
        public void ContainersRefuseDuplicatesUnknownPathsAndDeletedSets()
        {
            IPropertyService service = new PropertyService();
            var container = service.LoadContainer(File("Refusals"), "Refusals");
            Assert.Same(container, service.GetContainer("Refusals"));
            // Names must be unique per service, even when the second load points at a different
            // file.
            Assert.ThrowsAny<Exception>(() => service.LoadContainer(File("Other"), "Refusals"));
            Assert.Throws<ArgumentException>(() => service.GetContainer("Unknown"));

            container.CreateProperty("Set.Value", 1);
            Assert.Throws<ArgumentException>(() => container.CreateProperty("Set.Value", 2));
            // Creating "Set.Value" already made the set "Set" implicitly, so creating that set
            // again counts as a duplicate.
            Assert.Throws<ArgumentException>(() => container.CreatePropertySet("Set"));
            Assert.Throws<ArgumentException>(() => container.GetProperty<int>("Set.Unknown"));
            Assert.Throws<ArgumentException>(() => container.GetProperty<int>("Unknown.Value"));
            Assert.False(container.HasProperty("Unknown.Value"));

            var set = container.GetPropertySet("Set");
            container.DeletePropertySet("Set");
            Assert.False(container.HasPropertySet("Set"));
            // A set reference taken before deletion cannot be used to add properties afterwards.
            Assert.ThrowsAny<Exception>(() => set.CreateProperty("Other", 1));
        }

        [Fact]
        public void ASetMadeWithoutAContainerHoldsPropertiesAndSets()
        {
            // A set built on its own, with no container or service, still nests dotted names into
            // child sets.
            var set = new PropertySet();
            set.CreateProperty("Window.Width", 800);
            set.CreateProperty("Window.Height", 600);
            Assert.Equal(800, set.GetProperty<int>("Window.Width").Value);
            Assert.Equal(2, set.GetPropertySet("Window").Properties.Count());
        }

        [Fact]
        public void DeletedPropertiesAndSetsAndNewSetsAreSaved()
        {
            IPropertyService service = new PropertyService();
            var container = service.LoadContainer(File("Deletions"), "Deletions");
            container.CreateProperty("Win.Title", "Main");
            container.CreatePropertySet("Old");
            // Each of the three service lifetimes below writes on Dispose and reads back what the
            // previous one left.
            service.Dispose();

            service = new PropertyService();
            container = service.LoadContainer(File("Deletions"), "Deletions");
            container.DeleteProperty("Win.Title");
            container.DeletePropertySet("Old");
            container.CreatePropertySet("Recent");
            service.Dispose();

            service = new PropertyService();
            container = service.LoadContainer(File("Deletions"), "Deletions");
            Assert.False(container.HasProperty("Win.Title"));
            Assert.False(container.HasPropertySet("Old"));
            Assert.True(container.HasPropertySet("Recent"));
        }

        [Fact]
        public void ALoadedContainerIsSavedAndUnloadedUnderTheNameItIsLoadedAs()
        {
            IPropertyService service = new PropertyService();
            service.LoadContainer(File("User"), "User").CreateProperty("Value", 1);
            service.Dispose();
            System.IO.File.Copy(File("User"), File("Backup"));

            service = new PropertyService();
            // Under ExplicitIfDirty, the SaveProperties call below is the only write for this
            // dirty container.
            var backup = service.LoadContainer(File("Backup"), "Backup", ESaveStrategy.ExplicitIfDirty);
            backup.GetProperty<int>("Value").Value = 2;
            service.SaveProperties(backup);
            var user = service.LoadContainer(File("User"), "User");
            // The backup save went to its own file, so loading User afterwards still sees 1.
            Assert.Equal(1, user.GetProperty<int>("Value").Value);
            user.GetProperty<int>("Value").Value = 3;
            using (var stream = System.IO.File.OpenRead(File("Backup")))
                Assert.Equal("Defaults", service.LoadContainer(stream, "Defaults").Name);
            // Disposing writes User, loaded with the default strategy, but not the already saved
            // Backup.
            service.Dispose();

            service = new PropertyService();
            Assert.Equal(2, service.LoadContainer(File("Backup"), "Backup").GetProperty<int>("Value").Value);
            Assert.Equal(3, service.LoadContainer(File("User"), "User").GetProperty<int>("Value").Value);
        }

        [Fact]
        public void StringsKeepTheirWhitespace()
        {
            IPropertyService service = new PropertyService();
            var container = service.LoadContainer(File("Whitespace"), "Whitespace");
            // Whitespace-only text and a CR LF pair must come back unchanged from the XML file.
            container.CreateProperty("Blank", "    ");
            container.CreateProperty("Lines", "line1\r\nline2");
            service.Dispose();

            service = new PropertyService();
            container = service.LoadContainer(File("Whitespace"), "Whitespace");
            Assert.Equal("    ", container.GetProperty<string>("Blank").Value);
            Assert.Equal("line1\r\nline2", container.GetProperty<string>("Lines").Value);
        }

        [Fact]
        public void TheModulesServiceSavesItsDirtyContainersWhenTheApplicationMayClose()
        {
            var shutdownHandler = new DefaultFrameworkApplicationShutdownHandler();
            var builder = new ContainerBuilder();
            builder.RegisterModule<PropertiesModule>();
            // The handler is registered under this name so that the module's service can find the
            // handler it reports to.
            builder.RegisterInstance<IFrameworkApplicationShutdownHandler>(shutdownHandler).Named<IFrameworkApplicationShutdownHandler>("Framework.ApplicationShutdownHandler");
            using (var components = builder.Build())
            {
                var service = components.ResolveNamed<IPropertyService>("Properties.PropertyService");
                service.LoadContainer(File("Module"), "Module").CreateProperty("Window.Width", 800);

                // Asking whether the application may close is enough to write the dirty container
                // and unload it, as the two checks below show.
                Assert.True(shutdownHandler.CanClose());

                Assert.True(System.IO.File.Exists(File("Module")));
                Assert.False(service.HasContainer("Module"));
            }
        }
    }
}
