/*
 * Holds a named item and its text info, and raises a change notification through the base class
 * whenever either property is set.
 */
using PDSA.Common;

namespace OnlineVideo
{
    public class MyItemSettings : PDSACommonBase
	{
        private string _strName = null;
        public string ItemName
        {
            get 
            { 
                return this._strName; 
            }
            set
            {
                this._strName = value;
                this.RaisePropertyChanged("ItemName");
            }
        }

        private string _strInfo = null;
        public string ItemInfo
        {
            get
            {
                return this._strInfo;
            }
            set
            {
                this._strInfo = value;
                this.RaisePropertyChanged("ItemInfo");
            }
        }

        /// <summary>
        /// The text form is just the name, so it is null until ItemName is assigned.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
	}
}
