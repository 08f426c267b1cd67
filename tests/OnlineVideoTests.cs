using System.IO;
using System.Linq;
using OnlineVideo;
using Xunit;

namespace Tests
{
    public class OnlineVideoTests
    {
        /// <summary>
        /// One series with every attribute the reader requires. The values are only echoed back,
        /// and the trailing space in TitleKey must survive the load.
        /// </summary>
        const string Series = "<MyItems><MyItem Name=\"s\" Image=\"http://h/data/images/s.jpg\" URL=\"http://h/play/s/1.htm\" OpRect=\"0,100,800,600\" PT=\"400,350\" BaseWH=\"800,600\" PartsAdd=\"-1\" PartKey=\"/play/\" ADVTime=\"10\" TitleKey=\"S \" /></MyItems>";

        [Fact]
        public void OnlineCatalogReadsEverySeriesAttribute()
        {
            MyItemManager manager = new MyItemManager(TempXml.Create(Series));

            Assert.True(manager.LoadAll());
            MyItem item = manager.DataCollection.Single();
            Assert.Equal("s", item.ItemName);
            Assert.Equal("http://h/data/images/s.jpg", item.ItemImage);
            Assert.Equal("http://h/play/s/1.htm", item.ItemURL);
            Assert.Equal("0,100,800,600", item.ItemOpRect);
            Assert.Equal("400,350", item.ItemPT);
            Assert.Equal("800,600", item.ItemBaseWH);
            Assert.Equal("-1", item.ItemPartsAdd);
            Assert.Equal("/play/", item.ItemPartKey);
            Assert.Equal("10", item.ItemADVTime);
            Assert.Equal("S ", item.ItemTitleKey);
        }

        [Fact]
        public void OnlineCatalogWithASeriesMissingAnAttributeListsNothing()
        {
            // Leaving out any one attribute, here TitleKey, fails the whole load.
            MyItemManager manager = new MyItemManager(TempXml.Create(Series.Replace(" TitleKey=\"S \"", "")));

            Assert.False(manager.LoadAll());
            Assert.Empty(manager.DataCollection);
        }

        [Fact]
        public void EpisodesFromThePartList()
        {
            MyItemManagerPart parts = new MyItemManagerPart(TempXml.Create(
                "<MyItems><MyItem Name=\"1\" URL=\"http://h/play/s/1.htm\" DisplayName=\"One\" ADVSeconds=\"5\" />" +
                "<MyItem Name=\"2\" URL=\"http://h/play/s/2.htm\" DisplayName=\"Two\" ADVSeconds=\"\" /></MyItems>"));

            Assert.True(parts.LoadAll());
            Assert.Equal(new[] { "1", "2" }, parts.DataCollection.Select(p => p.ItemName));
            Assert.Equal("http://h/play/s/2.htm", parts.DataCollection[1].ItemURL);
            Assert.Equal("One", parts.DataCollection[0].ItemDispName);
            Assert.Equal("5", parts.DataCollection[0].ItemADVSeconds);
            // The flag is false when the episodes come from a part list file.
            Assert.False(parts._bNoPartXml);
        }

        [Fact]
        public void PartListMissingAnAttributeListsNoEpisode()
        {
            // DisplayName is missing, so even this one-episode list loads nothing.
            MyItemManagerPart parts = new MyItemManagerPart(TempXml.Create("<MyItems><MyItem Name=\"1\" URL=\"http://h/play/s/1.htm\" ADVSeconds=\"\" /></MyItems>"));

            Assert.False(parts.LoadAll());
            Assert.Empty(parts.DataCollection);
        }

        [Fact]
        public void EpisodesNumberedFromTheSeriesUrl()
        {
            // There is no part list here. LoadNoXML builds the episodes from a start number, a
            // count and the series URL.
            MyItemManagerPart parts = new MyItemManagerPart(string.Empty);

            // Start 7 with count 2 gives episodes 7 and 8. The number in the URL's file name is
            // replaced, giving 7.htm and 8.htm.
            parts.LoadNoXML(7, 2, "http://h/play/s/7.htm");

            Assert.Equal(new[] { "7", "8" }, parts.DataCollection.Select(p => p.ItemName));
            Assert.Equal(new[] { "http://h/play/s/7.htm", "http://h/play/s/8.htm" }, parts.DataCollection.Select(p => p.ItemURL));
            Assert.True(parts._bNoPartXml);
        }

        [Fact]
        public void LastSeriesAndEpisodeAreKeptAcrossRuns()
        {
            string strXML = TempXml.Create(null);
            // Each run uses a fresh manager on the same file. The second run's URL must replace
            // the first rather than be added beside it.
            foreach (string strEpisode in new[] { "http://h/play/s/1.htm", "http://h/play/s/2.htm" })
            {
                MyItemManagerSettings settings = new MyItemManagerSettings(strXML);
                Assert.True(settings.LoadAll());
                MyItemSettings it = new MyItemSettings { ItemName = "LastCartoonTVName", ItemInfo = "s" };
                Assert.True(settings.InsertOrUpdate(it));
                // The same object is reused under a new name, so it becomes a second entry instead
                // of changing the first.
                it.ItemName = "LastCartoonTVURL";
                it.ItemInfo = strEpisode;
                Assert.True(settings.InsertOrUpdate(it));
            }

            MyItemManagerSettings atStart = new MyItemManagerSettings(strXML);
            Assert.True(atStart.LoadAll());
            // Entries come back in the order they were first inserted.
            Assert.Equal(new[] { "LastCartoonTVName=s", "LastCartoonTVURL=http://h/play/s/2.htm" },
                atStart.DataCollection.Select(s => s.ItemName + "=" + s.ItemInfo));
        }

        [Fact]
        public void ChangesAreSavedUnderABareFileName()
        {
            string strSettings = TempXml.CreateBare(null);
            // All three managers get bare file names, so each must save in the current folder.
            string strParts = TempXml.CreateBare("<MyItems />");
            string strSeries = TempXml.CreateBare(Series);
            try
            {
                MyItemManagerSettings settings = new MyItemManagerSettings(strSettings);
                Assert.True(settings.LoadAll());
                Assert.True(settings.InsertOrUpdate(new MyItemSettings { ItemName = "LastCartoonTVName", ItemInfo = "s" }));
                MyItemManagerPart parts = new MyItemManagerPart(strParts);
                Assert.True(parts.LoadAll());
                Assert.True(parts.InsertOrUpdate(new MyItemPart { ItemName = "1", ItemURL = "http://h/play/s/1.htm", ItemDispName = "", ItemADVSeconds = "" }));
                MyItemManager series = new MyItemManager(strSeries);
                Assert.True(series.LoadAll());
                MyItem item = series.DataCollection.Single();
                // Update must write the changed attribute back to the series file.
                item.ItemADVTime = "20";
                Assert.True(series.Update(item));

                Assert.Contains("LastCartoonTVName", File.ReadAllText(strSettings));
                Assert.Contains("http://h/play/s/1.htm", File.ReadAllText(strParts));
                Assert.Contains("ADVTime=\"20\"", File.ReadAllText(strSeries));
            }
            finally
            {
                File.Delete(strSettings);
                File.Delete(strParts);
                File.Delete(strSeries);
            }
        }

        [Fact]
        public void SettingsAreNotWrittenBeforeLoadAll()
        {
            MyItemManagerSettings settings = new MyItemManagerSettings(TempXml.Create(null));

            // As with KidsSong, an insert before LoadAll is refused.
            Assert.False(settings.InsertOrUpdate(new MyItemSettings { ItemName = "LastCartoonTVName", ItemInfo = "s" }));
        }
    }
}
