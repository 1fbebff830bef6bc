using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.ViewModels;
using SoldeNia.Standard.SoldeNiaPresenter.Models;
using SymeBex.Interfaces;
using SymeBex.Models;
using SymeBex.Settings;
using Xunit;
using SimpleIoc = SoldeNia.Core.Desktop.IOC.SimpleIoc;

namespace Program.Tests
{
    public class BaseTests
    {

        [Fact]
        public void NmeaLineIsParsedIntoTheFieldsOfItsLoadedDefinition()
        {
            var saved = JsonConvert.SerializeObject(new[] { new NmeaDefinition("GPGGA", new[] { "time", "lat" }) });
            var definitions = JsonConvert.DeserializeObject<List<NmeaDefinition>>(saved);

            var known = new DataEntryVM(definitions, new DataEntry { Data = "GPGGA,120000,5130.5" });
            var unknown = new DataEntryVM(definitions, new DataEntry { Data = "XXX,7,abc" });

            Assert.Equal("GPGGA", known.Definition.Header);
            Assert.Equal(new[] { "time", "lat" }, known.Fields.Select(f => f.Name));
            Assert.Null(unknown.Definition);
            Assert.Equal(new[] { typeof(int), typeof(string) }, unknown.Fields.Select(f => f.Type));
        }

        [Fact]
        public void NmeaFieldsKeepTheirTypesThroughSavingAndLoading()
        {
            var saved = JsonConvert.SerializeObject(new NmeaDefinition("GPVTG", new[] { new NmeaField("speed", typeof(double)), new NmeaField("time", typeof(DateTime)), new NmeaField("unit", "([A-Z])") }));
            var loaded = JsonConvert.DeserializeObject<NmeaDefinition>(saved);

            Assert.Equal(new[] { typeof(double), typeof(DateTime), typeof(string) }, loaded.Fields.Select(f => f.Type));
            Assert.True(loaded.Fields[0].TryParseData("5.5", out var speed));
            Assert.Equal(5.5, speed);
        }

        [Fact]
        public void SoldeNiaAppThatCannotStartSaysSo()
        {
            var app = new SoldeNiaApp(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe")) { Instance = 1 };

            Assert.Throws<InvalidOperationException>(() => app.Run());
        }

        [Fact]
        public async Task SavableObjectIsSavedAndLoadedBackThroughSubCXDoc()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var saved = new MatcherVM(new SubCXDoc(file, false), "Matcher1", new InlineDispatcher())
            {
                HeaderToMatch = "GPGGA",
                CellsToMatch = "1,2",
                Format = "{0} at {1}",
            };
            saved.SettingsID.Prefix = "M_";
            saved.SaveSettings();

            var loaded = new MatcherVM(new SubCXDoc(null, false), "Matcher1", new InlineDispatcher());
            loaded.SettingsID.Prefix = "M_";
            await loaded.LoadSettingsAsync(file);
            File.Delete(file);

            Assert.Equal("GPGGA", loaded.HeaderToMatch);
            Assert.Equal("1,2", loaded.CellsToMatch);
            Assert.Equal("{0} at {1}", loaded.Format);
            Assert.Equal("120000 at 5130.5", loaded.Parse("GPGGA,120000,5130.5"));
        }

        private class Overlay
        {
            public Overlay(string id) { }

            [PreferredConstructor]
            public Overlay(string id, IDispatcher dispatcher, object matcherProperties)
            {
                Id = id;
                Dispatcher = dispatcher;
                MatcherProperties = matcherProperties;
            }

            public string Id { get; }
            public IDispatcher Dispatcher { get; }
            public object MatcherProperties { get; }
        }

        [Fact]
        public void SimpleIocBuildsKeyedInstancesWithAnIOCParameter()
        {
            var ioc = new SimpleIoc();
            IDispatcher first = new InlineDispatcher(), second = new InlineDispatcher();
            ioc.Register(() => first, "1");
            ioc.Register(() => second, "2");
            var properties = new object();

            var a = (Overlay)ioc.CreateInstance("1", typeof(Overlay), new object[] { "Overlay000", new IOCParameter("matcherProperties", properties) });
            var b = (Overlay)ioc.CreateInstance("2", typeof(Overlay), new object[] { "Overlay001", new IOCParameter("matcherProperties", properties) });

            Assert.Equal(("Overlay000", "Overlay001"), (a.Id, b.Id));
            Assert.Same(first, a.Dispatcher);
            Assert.Same(second, b.Dispatcher);
            Assert.Same(properties, a.MatcherProperties);
        }
    }
}
