/*
 * Holds one part of a series (name, display name, URL and advert seconds) and raises a property
 * change notice through the PDSA base on every set.
 */
using PDSA.Common;

namespace OnlineVideo
{
    public class MyItemPart : PDSACommonBase
    {
        public string ItemURL
        {
            get { return _strURL; }
            set { _strURL = value; RaisePropertyChanged("ItemURL"); }
        }

        public string ItemName
        {
            get { return _strName; }
            set { _strName = value; RaisePropertyChanged("ItemName"); }
        }

        public string ItemDispName
        {
            get { return _strDisplayName; }
            set { _strDisplayName = value; RaisePropertyChanged("ItemDispName"); }
        }

        public string ItemADVSeconds
        {
            get { return _strADVSeconds; }
            set { _strADVSeconds = value; RaisePropertyChanged("ItemADVSeconds"); }
        }

        /// <summary>
        /// Lists that show the object without a template display its ItemName.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }

        #region Constructor

        /// <summary>
        /// Empty-string defaults let callers test Length without a null check.
        /// </summary>
        string _strName = "";
        string _strURL = "";
        string _strDisplayName = "";
        string _strADVSeconds = "";

        public MyItemPart()
        {
        }
        #endregion

    }
}
