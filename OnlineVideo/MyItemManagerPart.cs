/*
 * Keeps a list of MyItemPart records, read from an XML file of MyItem elements or built from a
 * numbered URL pattern, and writes single-item changes back to that file. LoadAll parses the file
 * into the tree held in XmlObject and fills DataCollection from it. InsertOrUpdate, Insert, Update
 * and Delete edit that same tree, and each ends with Save, which rewrites the whole file. LoadAll
 * must run first because the writers work on XmlObject. The writers never touch DataCollection, so
 * the list can differ from the file until the next LoadAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using PDSA.Common;

namespace OnlineVideo
{
	public class MyItemManagerPart : PDSACommonBase
	{
		private string TopElementName = "MyItem";

        /// <summary>
        /// Set only by LoadAll; while it is null, InsertOrUpdate returns false.
        /// </summary>
        private XElement XmlObject = null;

        private string _fullFileName;
        public string FullFileName { get => _fullFileName; set => _fullFileName = value; }

        public MyItemManagerPart(string strXML)
        {
            FullFileName = strXML;
        }

		private List<MyItemPart> _DataCollection = new List<MyItemPart>();
		public List<MyItemPart> DataCollection
		{
			get
			{
				return _DataCollection; 
			}
			set
			{
				_DataCollection = value;
				this.RaisePropertyChanged("DataCollection");
			}
		}

        /// <summary>
        /// Becomes true once LoadNoXML has built the list from a URL pattern instead of a file.
        /// </summary>
        public bool _bNoPartXml = false;
        /// <summary>
        /// Builds nParts entries numbered from nBegin, keeping the directory and extension of
        /// strFirstPartURL and putting the number in place of the file name, e.g. nBegin 3, nParts
        /// 2 and "v/p0.mp4" give item "3" at "v/3.mp4" and item "4" at "v/4.mp4". Entries are added
        /// after whatever the list already holds.
        /// </summary>
        public void LoadNoXML(int nBegin, int nParts, string strFirstPartURL)
		{
            // 从part0开始依次匹配
            for (int i = 0; i < nParts; i++)
            {
                MyItemPart p = new MyItemPart();

                p.ItemName = (nBegin + i).ToString();

                // split path
                int nfileNamePos = strFirstPartURL.LastIndexOf('/');
                string strDirectory = strFirstPartURL.Substring(0, nfileNamePos + 1);
                string strPart = strFirstPartURL.Substring(nfileNamePos + 1);

                int nFileTypePos = strPart.LastIndexOf('.');
                // The file name must contain a '.', since the extension is taken from the last one
                // onward, dot included.
                string strPartSuffix = strPart.Substring(nFileTypePos);

                p.ItemDispName = "";

                p.ItemADVSeconds = "";

				p.ItemURL = string.Format("{0}{1}{2}", strDirectory, (nBegin + i), strPartSuffix);

                this.DataCollection.Add(p);
            }

            this._bNoPartXml = true;
		}

        // 从Xml里读取部件列表
        public bool LoadAll()
        {
            if (DataCollection != null)
                DataCollection.Clear();
            this.DataCollection = new List<MyItemPart>();

            try
            {
                XmlObject = XElement.Load(FullFileName);

                IEnumerable<MyItemPart> myItemQuery =
                    from prod in XmlObject.Descendants(TopElementName)
                    select new MyItemPart
                    {
                        ItemName = prod.Attribute("Name").Value,
                        ItemURL = prod.Attribute("URL").Value,
                        ItemDispName = prod.Attribute("DisplayName").Value,
                        ItemADVSeconds = prod.Attribute("ADVSeconds").Value,
                    };

                // The query is lazy, so a MyItem element that lacks any of the four attributes
                // fails here at ToList, inside the try, and LoadAll returns false with the list
                // left empty.
                DataCollection = myItemQuery.ToList<MyItemPart>();
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.ToString());
                return false;
            }

            return true;
		}

        /// <summary>
        /// Only Name and URL are checked; for a new item DisplayName and ADVSeconds need values
        /// too, because XAttribute takes no null value.
        /// </summary>
        public bool InsertOrUpdate(MyItemPart entity)
        {
            if (entity.ItemName == null ||
                entity.ItemURL == null)
                return false;
            if (XmlObject == null)
                return false;

            // Searches only direct children of the root, while Update and Delete search all
            // descendants; SingleOrDefault throws if two elements share the name.
            XElement existing = (from n in XmlObject.Elements(TopElementName)
                                 where n.Attribute("Name").Value == entity.ItemName
                                 select n).SingleOrDefault();
            if (existing == null)
            {
                Insert(entity);
            }
            else
            {
                existing.Attribute("Name").Value = entity.ItemName;
                existing.Attribute("URL").Value = entity.ItemURL;
                existing.Attribute("DisplayName").Value = entity.ItemDispName;
                existing.Attribute("ADVSeconds").Value = entity.ItemADVSeconds;
                Save(XmlObject);
            }

            return true;
        }

        public bool Insert(MyItemPart entity)
        {
            XElement newElement = new XElement(this.TopElementName,
                new XAttribute("Name", entity.ItemName),
                new XAttribute("URL", entity.ItemURL),
                new XAttribute("DisplayName", entity.ItemDispName),
                new XAttribute("ADVSeconds", entity.ItemADVSeconds));

            this.XmlObject.Add(newElement);

            Save(XmlObject);

            return true;
        }

        /// <summary>
        /// Expects exactly one element in the loaded tree with the entity's name.
        /// </summary>
        public bool Update(MyItemPart entity)
        {
            var elem = XmlObject.Descendants(TopElementName).Where(elem1 => elem1.Attribute("Name").Value == entity.ItemName).SingleOrDefault();
            elem.Attribute("Name").Value = entity.ItemName;
            elem.Attribute("URL").Value = entity.ItemURL;
            elem.Attribute("DisplayName").Value = entity.ItemDispName;
            elem.Attribute("ADVSeconds").Value = entity.ItemADVSeconds;
            Save(XmlObject);

            return true;
        }

        public bool Delete(MyItemPart entity)
        {
            var elem = XmlObject.Descendants(TopElementName).Where(elem1 => elem1.Attribute("Name").Value == entity.ItemName).SingleOrDefault();
            elem.Remove();
            Save(XmlObject);

            return true;
        }

        public void Save(XElement xmlToWrite)
        {
            if (xmlToWrite != null)
            {
                // GetDirectoryName is empty for a bare file name, so no folder is created and the
                // file is written relative to the current directory.
                if(Path.GetDirectoryName(this.FullFileName).Length > 0 && !Directory.Exists(Path.GetDirectoryName(this.FullFileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(this.FullFileName));

                File.WriteAllText(this.FullFileName, xmlToWrite.ToString());
            }
        }
    }
}
