/*
 * Keeps a list of MyItem objects in step with an XML file whose elements hold one item each in ten
 * attributes. LoadAll must run first: it parses the file into XmlObject and builds DataCollection
 * from it. Insert, Update and Delete then change XmlObject in place and rewrite the whole file
 * through Save. Those three methods leave DataCollection untouched, so it reflects the file as of
 * the last LoadAll. Update and Delete find their element by comparing its Name attribute with the
 * item's ItemName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.IO;
using PDSA.Common;

namespace OnlineVideo
{
    public class MyItemManager : PDSACommonBase
    {
        #region Private Storage
        /// <summary>
        /// The same element name is used both to find items when reading and to create them in
        /// Insert.
        /// </summary>
        private string TopElementName = "MyItem";
        /// <summary>
        /// Stays null until LoadAll has parsed the file; Insert, Update and Delete all work on this
        /// tree.
        /// </summary>
        private XElement XmlObject = null;
        #endregion

        #region Private Methods

        #endregion

        #region Properties
        /// <summary>
        /// Property member for DataFullName
        /// </summary>
        private String _DataFullName;
        /// <summary>
        /// Set by the constructor; LoadAll reads this path and Save writes to it.
        /// </summary>
        public String FullFileName
        {
            get { return _DataFullName; }
            set { _DataFullName = value; }
        }

        private List<MyItem> _DataCollection = new List<MyItem>();
        public List<MyItem> DataCollection
        {
            get { return _DataCollection; }
            set
            {
                _DataCollection = value;
                RaisePropertyChanged("DataCollection");
            }
        }	
        #endregion

        #region Public Functions
        public MyItemManager(String strXML)
        {
            this.FullFileName = strXML;
        }

        public Boolean LoadAll() 
        {
            // The collection is replaced with an empty list first, so after a failed load it is
            // empty rather than stale.
            DataCollection = new List<MyItem>();
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched.
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(FullFileName, settings))
                {
                    XmlObject = XElement.Load(reader);
                }

                // Descendants matches these elements at any depth below the root. Each of the ten
                // attributes must be present, because Attribute returns null for a missing one and
                // reading Value from it throws.
                IEnumerable<MyItem> itemsQuery =
                    from prod in XmlObject.Descendants(TopElementName)
                    select new MyItem
                    {
                        ItemName = prod.Attribute("Name").Value,
                        ItemImage = prod.Attribute("Image").Value,
                        ItemURL = prod.Attribute("URL").Value,
                        ItemOpRect = prod.Attribute("OpRect").Value,
                        ItemPT = prod.Attribute("PT").Value,
                        ItemBaseWH = prod.Attribute("BaseWH").Value,
                        ItemPartsAdd = prod.Attribute("PartsAdd").Value,
                        ItemPartKey = prod.Attribute("PartKey").Value,
                        ItemADVTime = prod.Attribute("ADVTime").Value,
                        ItemTitleKey = prod.Attribute("TitleKey").Value
                    };
                // The query is deferred, so any attribute error surfaces here, inside the try, and
                // LoadAll returns false.
                DataCollection = itemsQuery.ToList();
            }
            catch (Exception ex)
            {
                // A failure after parsing leaves XmlObject holding the loaded tree even though
                // false is returned.
                PDSAGlobal.Log(ex.ToString());
                return false;
            }

            return true;
        }

        public Boolean Insert(MyItem entity)
        {
            // Writes the same ten attribute names that LoadAll reads, so an inserted item loads
            // back with identical values.
            XElement item =
                new XElement(TopElementName,
                    new XAttribute("Name", entity.ItemName),
                    new XAttribute("Image", entity.ItemImage),
                    new XAttribute("URL", entity.ItemURL),
                    new XAttribute("OpRect", entity.ItemOpRect),
                    new XAttribute("PT", entity.ItemPT),
                    new XAttribute("BaseWH", entity.ItemBaseWH),
                    new XAttribute("PartsAdd", entity.ItemPartsAdd),
                    new XAttribute("PartKey", entity.ItemPartKey),
                    new XAttribute("ADVTime", entity.ItemADVTime),
                    new XAttribute("TitleKey", entity.ItemTitleKey)
                    );

            // The element becomes a direct child of the root, which Descendants in LoadAll still
            // finds.
            XmlObject.Add(item);
            Save(XmlObject);
            return true;
        }

        public Boolean Update(MyItem entity)
        {
            // SingleOrDefault returns null when no element has this Name and throws
            // InvalidOperationException when more than one does.
            XElement elem =
                (from items in XmlObject.Descendants(TopElementName)
                 where items.Attribute("Name").Value == entity.ItemName
                 select items).SingleOrDefault();

            // Name is written back with the same value it was matched on, so an item cannot be
            // renamed through Update.
            elem.Attribute("Name").Value = entity.ItemName;
            elem.Attribute("Image").Value = entity.ItemImage;
            elem.Attribute("URL").Value = entity.ItemURL;
            elem.Attribute("OpRect").Value = entity.ItemOpRect;
            elem.Attribute("PT").Value = entity.ItemPT;
            elem.Attribute("BaseWH").Value = entity.ItemBaseWH;
            elem.Attribute("PartsAdd").Value = entity.ItemPartsAdd;
            elem.Attribute("PartKey").Value = entity.ItemPartKey;
            elem.Attribute("ADVTime").Value = entity.ItemADVTime;
            elem.Attribute("TitleKey").Value = entity.ItemTitleKey;

            //// Finally do update
            Save(XmlObject);

            return true;
        }

        public Boolean Delete(MyItem entity)
        {
            XElement elem =
                (from items in XmlObject.Descendants(TopElementName)
                 where items.Attribute("Name").Value == entity.ItemName
                 select items).SingleOrDefault();
            // With no match, elem is null and this call throws before anything is saved.
            elem.Remove();

            Save(XmlObject);

            return true;
        }

        public void Save(XElement xmlToWrite)
        {
            // A null tree is ignored and nothing is written.
            if (xmlToWrite == null)
                return;

            /// Check to see if the needed path exists
            if (System.IO.Path.GetDirectoryName(FullFileName).Length > 0 && false == System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(FullFileName))) System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FullFileName));

            // The whole file is overwritten with the element's text. XElement.ToString includes no
            // XML declaration.
            System.IO.File.WriteAllText(FullFileName, xmlToWrite.ToString());
        }	

        #endregion
    }
}
