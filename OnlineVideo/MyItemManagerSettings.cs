/*
 * Keeps a list of items, each a name and an info text, in an XML file whose root holds one
 * "MyItem" element per item with ItemName and ItemInfo attributes. The constructor only makes sure
 * the file exists, writing an empty root when it does not. LoadAll then reads the file into
 * XmlObject and DataCollection. Insert, InsertOrUpdate, Update, Delete and DeleteAll change the
 * XmlObject tree and then rewrite the whole file through Save, so LoadAll has to run first. The
 * name is the key for every lookup, and of these methods only LoadAll and DeleteAll change
 * DataCollection.
 */
namespace OnlineVideo
{
    using System;
    using System.Collections.Generic;
    using System.IO;
	using PDSA.Common;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml;
    using System.Text;

    // A manager class which loads all "MyItem" entities from an XML file as a collection and manipulates their data.
    // Classes: MyItemManagerSettings (read/write all entities), MyItemSettings (read/write a single entity's properties)

	public class MyItemManagerSettings : PDSACommonBase
	{
        #region Private Data Members

        /// <summary>
        /// Element name of one item. LoadAll, Update and Delete search for it at any depth
        /// (Descendants), while Insert and InsertOrUpdate look only at direct children of the root
        /// (Elements).
        /// </summary>
        private string TopElementName = "MyItem";
        private string _FullFileName;
		/// <summary>
		/// Root of the loaded document, null until LoadAll has loaded the file. InsertOrUpdate and
		/// DeleteAll return early while it is null; Insert, Update and Delete read it directly.
		/// </summary>
		private XElement XmlObject = null;
        private List<MyItemSettings> _DataCollection = new List<MyItemSettings>();

	    #endregion Private Data Members



		#region Constructors and Destructors

		/// <summary>
		/// strXML is the file path. A missing file is created holding only an empty MyItems root,
		/// with a standalone XML declaration, UTF-8 encoding and indentation. An existing file is
		/// left as it is, and nothing is loaded yet.
		/// </summary>
		public MyItemManagerSettings(string strXML)
		{
            if (!File.Exists(strXML))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = Encoding.UTF8;

                using (XmlWriter writer = XmlWriter.Create(strXML, settings))
                {
                    writer.WriteStartDocument(true);
                    writer.WriteStartElement("MyItems");
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                }
            }
            FullFileName = strXML;
        }

	    #endregion Constructors and Destructors



		#region Public Properties

        public string FullFileName
        {
            get { return _FullFileName; }
            set { _FullFileName = value; }
        }
        public List<MyItemSettings> DataCollection
        {
            get
            {
                return _DataCollection;
            }
            set
            {
                _DataCollection = value;
                RaisePropertyChanged("DataCollection");
            }
        }
	    #endregion Public Properties



		#region Public Methods
        /// <summary>
        /// Returns a collection of entities from file.
        /// </summary>
        public bool LoadAll()
        {
            // Clears the old list in place before replacing it, so code still holding the previous
            // list reference sees it emptied.
            if (DataCollection != null)
                DataCollection.Clear();

            // After a failure below, DataCollection stays this empty list.
            DataCollection = new List<MyItemSettings>();
            try
            {
                XmlObject = XElement.Load(FullFileName);
                // The query runs lazily, so ToList below is where a missing ItemName or ItemInfo
                // attribute throws. That is still inside the try, so LoadAll returns false.
                var query = from prod in XmlObject.Descendants(TopElementName)
                            select new MyItemSettings
                            {
                             ItemName = prod.Attribute("ItemName").Value,
                             ItemInfo = prod.Attribute("ItemInfo").Value
                            };
                DataCollection = query.ToList();
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; callers see false.
                System.Console.WriteLine(ex.ToString());
                return false;
            }
            return true;
		}

        /// <summary>
        /// Writes a (single) entity to file.
        /// </summary>
        /// <param name="entity">MyItemSettings object.</param>
        public bool Insert(MyItemSettings entity)
        {
            // A name that is already stored is refused, as InsertOrUpdate would update it.
            // DataCollection is not updated, so call LoadAll to refresh it.
            if (entity.ItemName == null || entity.ItemInfo == null)
                return false;
            // Only direct children of the root are checked, and an element without an ItemName
            // attribute makes this throw.
            if (XmlObject.Elements(TopElementName).Any(p => p.Attribute("ItemName").Value == entity.ItemName))
                return false;
            XElement xmlToWrite = new XElement(TopElementName,
                    new XAttribute("ItemName", entity.ItemName),
                    new XAttribute("ItemInfo", entity.ItemInfo)
                );

			// The element is added to the in-memory tree first, then Save rewrites the whole file
			// from it.
			XmlObject.Add(xmlToWrite); 
            Save(XmlObject);

            return true;
        }

        /// <summary>
        /// Adds the item when no direct child has its name, otherwise overwrites that element's
        /// ItemInfo. Returns false only for a null field or when nothing is loaded; Insert's own
        /// result is not passed on.
        /// </summary>
        public bool InsertOrUpdate(MyItemSettings entity)
        {
            if (entity.ItemName == null || entity.ItemInfo == null || XmlObject == null)
                return false;
            // SingleOrDefault throws InvalidOperationException when two direct children share the
            // name, and that is not caught here.
            var element = (from p in XmlObject.Elements(TopElementName)
                         where p.Attribute("ItemName").Value == entity.ItemName
                         select p).SingleOrDefault();
            if (element == null)
            {
                Insert(entity);
            }
            else
            {
                // The name is written back unchanged, since it was the match key; only ItemInfo
                // really changes.
                element.Attribute("ItemName").Value = entity.ItemName;
                element.Attribute("ItemInfo").Value = entity.ItemInfo;
                Save(XmlObject);
            }
            return true;
        }
        /// <summary>
        /// Updates a (single) entity in file.
        /// </summary>
        /// <param name="entity">MyItemSettings object.</param>
        public bool Update(MyItemSettings entity)
        {
            if (entity.ItemName == null || entity.ItemInfo == null)
                return false;

            // Unlike Insert, this matches elements at any depth. No match returns false without
            // writing the file.
            var element = (from elem in XmlObject.Descendants(TopElementName)
                         where elem.Attribute("ItemName").Value == entity.ItemName
                         select elem).SingleOrDefault();
            if (element == null)
                return false;
            element.Attribute("ItemName").Value = entity.ItemName;
            element.Attribute("ItemInfo").Value = entity.ItemInfo;
            Save(XmlObject);

            return true;
        }

        /// <summary>
        /// Deletes (removes) an entity from file based on its key. 
        /// </summary>
        /// <param name="entity">MyItemSettings object.</param>
        public bool Delete(MyItemSettings entity)
        {
            // Only the name is needed to find the element to remove.
            if (entity.ItemName == null)
                return false;
            var element = (from elem in XmlObject.Descendants(TopElementName)
                         where elem.Attribute("ItemName").Value == entity.ItemName
                         select elem).SingleOrDefault();
            if (element == null)
                return false;
            element.Remove();
            Save(XmlObject);

            return true;
        }

        /// <summary>
        /// Deletes all entities from file.
        /// </summary>
        public void DeleteAll()
        {
            if (XmlObject == null)
                return;
            // RemoveAll drops the root's children and attributes but keeps the root element
            // itself, so the saved file still has an empty root.
            XmlObject.RemoveAll();
            Save(XmlObject);

            // DataCollection is cleared in place, so it matches the emptied file without a reload.
            DataCollection.Clear();
            return;
        }

		#endregion Public Methods

        /// <summary>
        /// A null tree writes nothing. The file is overwritten with XElement.ToString output, which
        /// carries no XML declaration.
        /// </summary>
        public void Save(XElement xmlToWrite)
        {
            if (xmlToWrite != null)
            {
                // GetDirectoryName gives an empty string for a bare file name, so a folder is
                // created only when the path names one that does not exist yet.
                if (Path.GetDirectoryName(FullFileName).Length > 0 && !Directory.Exists(Path.GetDirectoryName(FullFileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(FullFileName));
                File.WriteAllText(FullFileName, xmlToWrite.ToString());
            }
        }
	}
}
