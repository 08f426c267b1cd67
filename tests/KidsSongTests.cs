using System;
using System.IO;
using System.Linq;
using KidsSong;
using Xunit;

namespace Tests
{
    public class KidsSongTests
    {
        /// <summary>
        /// Two saves under one name must leave a single entry holding the later value. A second
        /// manager on the same file stands for the next start of the program.
        /// </summary>
        [Fact]
        public void PasswordSavedAtCloseIsReadBackAtStart()
        {
            // Create(null) leaves no file, so LoadAll must succeed when the settings file is
            // missing.
            string strXML = TempXml.Create(null);
            MyItemManagerSettings settings = new MyItemManagerSettings(strXML);
            Assert.True(settings.LoadAll());
            Assert.True(settings.InsertOrUpdate(new MyItemSettings { ItemName = "Password", ItemInfo = "1234" }));
            Assert.True(settings.InsertOrUpdate(new MyItemSettings { ItemName = "Password", ItemInfo = "5678" }));

            MyItemManagerSettings atStart = new MyItemManagerSettings(strXML);
            Assert.True(atStart.LoadAll());
            MyItemSettings password = atStart.DataCollection.Single();
            Assert.Equal("Password", password.ItemName);
            Assert.Equal("5678", password.ItemInfo);
        }

        [Fact]
        public void SettingsAreSavedUnderABareFileName()
        {
            // The file sits in the current folder, not the temp folder, so the finally block
            // deletes it.
            string strXML = TempXml.CreateBare(null);
            try
            {
                MyItemManagerSettings settings = new MyItemManagerSettings(strXML);
                Assert.True(settings.LoadAll());
                Assert.True(settings.InsertOrUpdate(new MyItemSettings { ItemName = "Password", ItemInfo = "1234" }));

                MyItemManagerSettings atStart = new MyItemManagerSettings(strXML);
                Assert.True(atStart.LoadAll());
                Assert.Equal("1234", atStart.DataCollection.Single().ItemInfo);
            }
            finally
            {
                File.Delete(strXML);
            }
        }

        [Fact]
        public void SettingsAreNotWrittenBeforeLoadAll()
        {
            string strXML = TempXml.Create(null);
            MyItemManagerSettings settings = new MyItemManagerSettings(strXML);

            // Before LoadAll the insert is refused and nothing is written, so the later load still
            // finds no entries.
            Assert.False(settings.InsertOrUpdate(new MyItemSettings { ItemName = "Password", ItemInfo = "1234" }));
            Assert.True(settings.LoadAll());
            Assert.Empty(settings.DataCollection);
        }

        [Theory]
        [InlineData("ChineseSong.xml", "chinese")]
        [InlineData("EnglishSong.xml", "english")]
        public void ShippedCatalogsListPlayableSongs(string strCatalog, string strFolder)
        {
            // Catalogs and songs are looked up next to the test binary, so the xml and data\Song
            // folders must be copied to the output.
            string strExe = AppDomain.CurrentDomain.BaseDirectory;
            MyItemManagerFlash manager = new MyItemManagerFlash(Path.Combine(strExe, "xml", strCatalog));

            Assert.True(manager.LoadAll());
            Assert.NotEmpty(manager.DataCollection);
            foreach (MyItemFlash song in manager.DataCollection)
            {
                // Every listed song needs both a .swf and a .jpg with the same name.
                Assert.True(File.Exists(Path.Combine(strExe, "data", "Song", strFolder, song.ItemName + ".swf")));
                Assert.True(File.Exists(Path.Combine(strExe, "data", "Song", strFolder, song.ItemName + ".jpg")));
            }
        }

        [Fact]
        public void CatalogReadsEverySongAttribute()
        {
            // Width and Height come back as unsigned numbers, while the jump values come back as
            // int.
            string strXML = TempXml.Create("<MyItems><MyItem ItemName=\"a\" Width=\"800\" Height=\"600\" JumpFrame=\"3\" JumpLast=\"90\" /></MyItems>");
            MyItemManagerFlash manager = new MyItemManagerFlash(strXML);

            Assert.True(manager.LoadAll());
            MyItemFlash song = manager.DataCollection.Single();
            Assert.Equal("a", song.ItemName);
            Assert.Equal(800u, song.ItemWidth);
            Assert.Equal(600u, song.ItemHeight);
            Assert.Equal(3, song.JumpFrame);
            Assert.Equal(90, song.JumpLast);
        }

        [Fact]
        public void CatalogFileIsCreatedByTheFirstInsert()
        {
            string strXML = TempXml.CreateBare(null);
            try
            {
                MyItemManagerFlash manager = new MyItemManagerFlash(strXML);
                // Unlike the settings file, a missing catalog makes LoadAll return false. Insert
                // still works and creates the file.
                Assert.False(manager.LoadAll());
                Assert.True(manager.Insert(new MyItemFlash { ItemName = "a", ItemWidth = 800, ItemHeight = 600, JumpFrame = 3, JumpLast = 90 }));

                MyItemManagerFlash atStart = new MyItemManagerFlash(strXML);
                Assert.True(atStart.LoadAll());
                Assert.Equal("a", atStart.DataCollection.Single().ItemName);
            }
            finally
            {
                File.Delete(strXML);
            }
        }

        [Fact]
        public void CatalogWithANonNumericSizeListsNothing()
        {
            // One value that can't be parsed fails the whole load and leaves the list empty. The
            // item is not simply skipped.
            string strXML = TempXml.Create("<MyItems><MyItem ItemName=\"a\" Width=\"wide\" Height=\"600\" JumpFrame=\"0\" JumpLast=\"0\" /></MyItems>");
            MyItemManagerFlash manager = new MyItemManagerFlash(strXML);

            Assert.False(manager.LoadAll());
            Assert.Empty(manager.DataCollection);
        }
    }
}
