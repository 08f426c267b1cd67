/*
 * Fills a wrap panel with song tiles listed in an XML file. On load, each item's .swf and .jpg
 * paths are built from the current directory, the data folder and the item name. A ucFlashItem is
 * added only when the .swf file exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Serialization;
using PDSA.MessageBroker;  // PDSA
using PDSA.Common;
using PDSA.WPF;
using KidsSong.Properties;
using System.Windows.Threading;
using System.IO;
using AxShockwaveFlashObjects;

namespace KidsSong
{
    public partial class ucSongGroup : UserControl
    {
        public string _xmlPath = "";
        public string _dataPath = "";
        private MyItemManagerFlash _itemManager;

        public ucSongGroup(string xmlPath,string dataPath)
        {
           
            InitializeComponent();
            _xmlPath = xmlPath;
            _itemManager = new MyItemManagerFlash(xmlPath);
            _dataPath = dataPath;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the list cannot be loaded, the panel stays empty.
            if (_itemManager.LoadAll() == false) return;
            if (_itemManager.DataCollection.Count > 0)
            {
                foreach (MyItemFlash o in _itemManager.DataCollection)
                {
                    // Plain concatenation, so _dataPath must carry its own separators: a data path
                    // of \Data\ and an item named Song1 give <current dir>\Data\Song1.swf.
                    o._itemPath = PDSAFileCommon.GetCurrentDirectory() + _dataPath + o.ItemName + ".swf";
                    o._jpegPath = PDSAFileCommon.GetCurrentDirectory() + _dataPath + o.ItemName + ".jpg";

                    if (File.Exists(o._itemPath) == false) continue;

                    ucFlashItem flashItem = new ucFlashItem();
                    flashItem._Item= o;
                    wrapPanel1.Children.Add(flashItem);
                }
            }
        }
    }
}
