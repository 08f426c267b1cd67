/*
 * Holds one item's ten string values, each exposed through a property whose setter stores the
 * value and raises a change notification with the property's own name. MyItemManager fills these
 * properties from the attributes of one XML element and writes them back under the same attribute
 * names. ToString returns ItemName, so a list showing the item without a template shows its name.
 */
using PDSA.Common;

namespace OnlineVideo
{
    public class MyItem : PDSACommonBase
    {
        #region Public Variables

        /// <summary>
        /// These three public fields are plain fields: changing them raises no notification, and
        /// MyItemManager neither reads nor writes them to the XML.
        /// </summary>
        public string _jpegPath;
        public string _partXmlPath;
        public string _txtPath;

        #endregion

        #region Public Properties

        public string ItemTitleKey
        {
            // Each setter passes a name string that must match the property name exactly, or
            // bindings to that property never refresh.
            get { return _strTitleKey; }
            set
            {
                _strTitleKey = value;
                RaisePropertyChanged("ItemTitleKey");
            }
        }

        public string ItemADVTime
        {
            get { return _strADVTime; }
            set
            {
                _strADVTime = value;
                RaisePropertyChanged("ItemADVTime");
            }
        }

        public string ItemPartKey
        {
            get { return _strPartKey; }
            set
            {
                _strPartKey = value;
                RaisePropertyChanged("ItemPartKey");
            }
        }

        public string ItemPartsAdd
        {
            get { return _strPartsAdd; }
            set
            {
                _strPartsAdd = value;
                RaisePropertyChanged("ItemPartsAdd");
            }
        }

        public string ItemOpRect
        {
            get { return _strOpRect; }
            set
            {
                _strOpRect = value;
                RaisePropertyChanged("ItemOpRect");
            }
        }

        public string ItemPT
        {
            get { return _strPT; }
            set
            {
                _strPT = value;
                RaisePropertyChanged("ItemPT");
            }
        }

        public string ItemBaseWH
        {
            get { return _strBaseWH; }
            set
            {
                _strBaseWH = value;
                RaisePropertyChanged("ItemBaseWH");
            }
        }

        public string ItemURL
        {
            get { return _strURL; }
            set
            {
                _strURL = value;
                RaisePropertyChanged("ItemURL");
            }
        }

        public string ItemImage
        {
            get { return _strImage; }
            set
            {
                _strImage = value;
                RaisePropertyChanged("ItemImage");
            }
        }

        public string ItemName
        {
            get { return _strName; }
            set
            {
                _strName = value;
                RaisePropertyChanged("ItemName");
            }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Every backing field starts as an empty string, so a freshly constructed item supplies a
        /// non-null value for each attribute that MyItemManager.Insert writes.
        /// </summary>
        private string _strName = "";
        private string _strImage = "";
        private string _strURL = "";
        private string _strOpRect = "";
        private string _strPartKey = "";
        private string _strPT = "";
        private string _strPartsAdd = "";
        private string _strBaseWH = "";
        private string _strADVTime = "";
        private string _strTitleKey = "";

        #endregion
    
        #region Constructors
        public MyItem()
        { 
        }

        /// <summary>
        /// ItemName is also the key that MyItemManager.Update and Delete use to find the matching
        /// XML element.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
        #endregion
        #region Operators
        #endregion
    }
}
