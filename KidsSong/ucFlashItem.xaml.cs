/*
 * A clickable list entry for one song item. When loaded, it shows the item's name and JPEG
 * thumbnail, adds itself to App._ucSongItems and keeps its position there as _Index. Hovering
 * turns it coral. A click makes it App._CurrentSongItem and sends a "SongPlayMSG" message carrying
 * the item's path. The current entry keeps an OrangeRed background when the mouse leaves or it
 * becomes visible again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PDSA.MessageBroker;
using System.IO;
using System.Windows.Media.Imaging;


namespace KidsSong
{
    /// <summary>
    /// ucFlashItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ucFlashItem : UserControl
    {
        public int _nWidth = 800;
        public int _nHeight = 600;

        public MyItemFlash _Item;
        public int _Index; // 아래의 Title과 Index는 검색을 위해서 추가했음
        public string _Title;

        public ucFlashItem()
        {
            InitializeComponent();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = Brushes.Coral;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // The hover colour is always replaced on leave: OrangeRed for the current entry, none
            // for the others.
            if (App._CurrentSongItem != this)
                this.Background = null;
            else
                this.Background = Brushes.OrangeRed;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on an entry whose file is missing does nothing, so the current selection and
            // its highlight stay as they were.
            if (!File.Exists(_Item._itemPath))
                return;

            // App._CurrentSongItem is dereferenced here, so it must be set before the first click.
            if (App._CurrentSongItem.IsLoaded)
            {
                App._CurrentSongItem.Background = null;
            }

            App._CurrentSongItem = this;

            (Application.Current as App).MessageBroker.SendMessage(new PDSAMessageBrokerMessage("SongPlayMSG", _Item._itemPath));
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (App._CurrentSongItem == this)
            {
                this.Background = Brushes.OrangeRed;
            }
            else
            {
                this.Background = null;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            textBlock1.Text = _Item.ItemName;

            
            _Title = _Item.ItemName;

            
            if (File.Exists(_Item._jpegPath)) //이미지 파일이 폴더에 있으면
            {
                BitmapImage JpgImg = new BitmapImage();
                JpgImg.BeginInit();
                JpgImg.UriSource = new Uri(_Item._jpegPath);
                // OnLoad reads the whole image during EndInit, so the file is not held open
                // afterwards.
                JpgImg.CacheOption = BitmapCacheOption.OnLoad;
                JpgImg.EndInit();
                JpgImg.Freeze(); // UI 쓰레드에서 생성된 객체가 아니면, 참조할 수 없다는 에러 메세지를 피할 수 있다.
                imageItem.Source = JpgImg;
            }
            
            

            App._ucSongItems.Add(this);  // 리스트에 자신 먼저 추가
            // The first control to load gets index 0, the next 1, and so on.
            _Index = App._ucSongItems.Count() - 1; // 리스트에 사용할 인덱스

            _nWidth = (int)_Item.ItemWidth;
            _nHeight = (int)_Item.ItemHeight;
        }

        private void gridItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }
    }
}
