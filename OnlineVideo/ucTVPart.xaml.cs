/*
 * A WPF control for one playable part, which records its selection in two fields shared through
 * the App object: _CurrentTVPart for the selected control and _strLastCartoonTVURL for its URL.
 * The selected part is OrangeRed, others are Gray, and hovering shows Coral. A left click on a
 * part with a URL selects it and sends a "PlayTVContent" message with a null payload through the
 * App's message broker. SelectOut makes the same selection without sending a message. Loaded
 * selects the part again when its URL matches the stored one, so the highlight returns when the
 * control is loaded again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PDSA.MessageBroker;     

namespace OnlineVideo
{
    /// <summary>
    /// Interaction logic for ucTVPart.xaml
    /// </summary>
    public partial class ucTVPart : UserControl
    {
        /// <summary>
        /// While this stays empty, left clicks do nothing.
        /// </summary>
        public string _strURL = string.Empty;
        /// <summary>
        /// Only the Loaded handler sets this to true; selecting by click or SelectOut leaves it
        /// unchanged.
        /// </summary>
        public bool _bSelected = false;
        public MyItemPart _item;
        public ucTVPart()
        {
            _bSelected = false;

            InitializeComponent();
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = System.Windows.Media.Brushes.Coral;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // Undoes the Coral hover colour, restoring OrangeRed only for the control that is
            // currently selected.
            if ((System.Windows.Application.Current as App)._CurrentTVPart == this)
                this.Background = System.Windows.Media.Brushes.OrangeRed; 
            else
                this.Background = System.Windows.Media.Brushes.Gray; 
        }

        public void SelectOut()
        {
            // The previous selection is greyed only if it is still loaded.
            if (((System.Windows.Application.Current as App)._CurrentTVPart != null) && ((System.Windows.Application.Current as App)._CurrentTVPart.IsLoaded))
                (System.Windows.Application.Current as App)._CurrentTVPart.Background = System.Windows.Media.Brushes.Gray;

            // No message is sent here, unlike a click, so the selection changes without starting
            // playback.
            this.Background = System.Windows.Media.Brushes.OrangeRed;
            (System.Windows.Application.Current as App)._CurrentTVPart = this;
            (System.Windows.Application.Current as App)._strLastCartoonTVURL = _strURL;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The old selection is greyed before this one turns OrangeRed, so clicking the already
            // selected part leaves it OrangeRed.
            if (_strURL != string.Empty)
            {
                if ((System.Windows.Application.Current as App)._CurrentTVPart != null)
                    (System.Windows.Application.Current as App)._CurrentTVPart.Background = System.Windows.Media.Brushes.Gray;
                this.Background = System.Windows.Media.Brushes.OrangeRed;
                (System.Windows.Application.Current as App)._CurrentTVPart = this;
                (System.Windows.Application.Current as App)._strLastCartoonTVURL = _strURL;

                (System.Windows.Application.Current as App).MessageBroker.SendMessage(new PDSAMessageBrokerMessage("PlayTVContent", null)); 
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-marks this part as current when it loads with the URL last stored. Both URLs
            // are lowercased before comparing.
            if (_strURL.ToLower() == (System.Windows.Application.Current as App)._strLastCartoonTVURL.ToLower())
            {
                // The same grey-then-highlight order as a click, but no playback message is sent
                // on load.
                if ((System.Windows.Application.Current as App)._CurrentTVPart != null)
                    (System.Windows.Application.Current as App)._CurrentTVPart.Background = System.Windows.Media.Brushes.Gray;
                this.Background = System.Windows.Media.Brushes.OrangeRed;
                (System.Windows.Application.Current as App)._CurrentTVPart = this;
                (System.Windows.Application.Current as App)._strLastCartoonTVURL = _strURL;

                // Marks that this control was reselected on load.
                _bSelected = true;
            }
        }

    }
}
