/*
 * A user control that, once loaded, builds two ucSongGroup panels: one from xml\ChineseSong.xml
 * with the data\Song\chinese folder and one from xml\EnglishSong.xml with data\Song\english. It
 * titles each panel and adds them to stackPanel1 in that order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PDSA.Common;

namespace KidsSong
{
    /// <summary>
    /// ucKidsSongList.xaml 的互動邏輯
    /// </summary>
    public partial class ucKidsSongList : UserControl
    {
        public ucKidsSongList()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string sFilePath;
            //------------------------------
            // 中文儿歌
            //------------------------------
            sFilePath = PDSAFileCommon.GetCurrentDirectory() + "\\xml\\ChineseSong.xml";
            ucSongGroup chineseGroup = new ucSongGroup(sFilePath, "\\data\\Song\\chinese\\");
            chineseGroup.txtTitle.Text = "中文儿歌";
            // The width follows the primary screen, so on a 1920-pixel screen the group gets 1920
            // - 300 - 20 = 1600; the 300 is the same value the English group gets.
            chineseGroup.Width = SystemParameters.PrimaryScreenWidth - 300-  20;
            stackPanel1.Children.Add(chineseGroup);
            //------------------------------
            // 英文儿歌
            //------------------------------
            sFilePath = PDSAFileCommon.GetCurrentDirectory() + "\\xml\\EnglishSong.xml";
            ucSongGroup englishGroup = new ucSongGroup(sFilePath, "\\data\\Song\\english\\");
            englishGroup.txtTitle.Text = "英语儿歌";
            englishGroup.Width = 300;
            stackPanel1.Children.Add(englishGroup);
            //------------------------------
        }

        private void contentScrolViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }
    }
}
