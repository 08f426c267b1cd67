/*
 * Keeps name/info pairs in an XML file as MyItem elements with ItemName and ItemInfo attributes
 * under a MyItems root. The constructor creates an empty file if it is missing, and LoadAll parses
 * the file into XmlObject and copies the pairs into DataCollection. The edit methods change
 * XmlObject and then call Save, which rewrites the whole file, so they depend on LoadAll having
 * parsed the tree first. DataCollection is a snapshot from the last LoadAll; only DeleteAll clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PDSA.Common;
using System.IO;
using System.Xml;

namespace KidsSong
{
    public class MyItemManagerSettings: PDSACommonBase
    {
        private string TopElementName = "MyItem";
        /// <summary>
        /// Null until LoadAll parses the file; the edit methods work on this tree.
        /// </summary>
        private XElement XmlObject = null;
        String _fullFileName;

        /// <summary>
        /// When the path does not exist, writes a UTF-8 XML declaration and an empty MyItems root,
        /// so a later XElement.Load finds a valid document.
        /// </summary>
        public MyItemManagerSettings(string strXML)
        {
            if (File.Exists(strXML) == false)
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = System.Text.Encoding.UTF8;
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

        public string FullFileName   // properties public
        {
            get { return _fullFileName; }
            set { _fullFileName = value; }
        }

        List<MyItemSettings> _DataCollection = new List<MyItemSettings>();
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

        public bool LoadAll()
        {
            if (DataCollection != null) DataCollection.Clear();
            DataCollection = new List<MyItemSettings>();

            try
            {
                XmlObject = XElement.Load(this.FullFileName);

                // The query is deferred and runs at ToList inside the try. Descendants matches
                // MyItem at any depth, and an element missing either attribute makes .Value throw,
                // which the catch turns into false.
                IEnumerable<MyItemSettings> myitem = from prod in XmlObject.Descendants(TopElementName)
                                                     select new MyItemSettings()
                                                     {
                                                         ItemName = prod.Attribute("ItemName").Value,
                                                         ItemInfo = prod.Attribute("ItemInfo").Value
                                                     };

                DataCollection = myitem.ToList<MyItemSettings>();
            }
            catch (Exception ex)
            {
                // On a missing or malformed file the error goes to the console and false is
                // returned, leaving DataCollection empty.
                Console.WriteLine(ex.ToString());
                return false;
            }
            return true;
        }

        public bool Insert(MyItemSettings entity)
        {
            if (entity.ItemName == null || entity.ItemInfo == null) return false;
            // Names stay unique among direct MyItem children; a repeated name returns false
            // without writing anything.
            if (XmlObject.Elements(TopElementName).Any(p => p.Attribute("ItemName").Value == entity.ItemName)) return false;

            XElement newElement = new XElement(TopElementName,
                                        new XAttribute("ItemName", entity.ItemName),
                                        new XAttribute("ItemInfo", entity.ItemInfo)
                                        );
            XmlObject.Add(newElement);

            Save(XmlObject);

            return true;
        }

        public bool InsertOrUpdate(MyItemSettings entity)
        {
            if (entity.ItemName == null || entity.ItemInfo == null || XmlObject==null) return false;

                        
            // SingleOrDefault throws if two direct MyItem children share the name. One match is
            // updated in place; no match goes to Insert.
            XElement Element = XmlObject.Elements(TopElementName).SingleOrDefault(p => p.Attribute("ItemName").Value == entity.ItemName); //只有单个值

            if (Element == null)
            {
                Insert(entity);
            }
            else
            {                
                Element.Attribute("ItemName").Value = entity.ItemName;
                Element.Attribute("ItemInfo").Value = entity.ItemInfo;

                Save(XmlObject);
            }

            return true;
        }

        public bool Update(MyItemSettings entity)
        {
            if (entity.ItemName == null || entity.ItemInfo == null) return false;
            // Looks the element up by name at any depth; with no match it returns false and
            // nothing is saved.
            XElement myelement = XmlObject.Descendants(TopElementName).Where(elem =>
            elem.Attribute("ItemName").Value == entity.ItemName).SingleOrDefault();
            if (myelement == null) return false;
            myelement.Attribute("ItemName").Value = entity.ItemName;
            myelement.Attribute("ItemInfo").Value = entity.ItemInfo;

            Save(XmlObject);

            return true;
        }

        public bool Delete(MyItemSettings entity)
        {
            if (entity.ItemName == null) return false;
            XElement myelement = XmlObject.Descendants(TopElementName).Where(elem =>
                elem.Attribute("ItemName").Value == entity.ItemName).SingleOrDefault();
            if (myelement == null) return false;
            myelement.Remove();

            Save(XmlObject);
            return true;
        }
        
        public void DeleteAll()
        {
            if (XmlObject == null) return;
            // RemoveAll drops the root's child nodes and attributes, leaving an empty MyItems root
            // for Save to write.
            XmlObject.RemoveAll();

            Save(XmlObject);

            DataCollection.Clear();
        }

        public void Save(XElement xmlToWrite)
        {
            if (xmlToWrite == null) return;

            // Creates the target folder when the path has a directory part that does not exist
            // yet; a bare file name has an empty directory part and skips this.
            if (System.IO.Path.GetDirectoryName(this.FullFileName).Length > 0 && !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(this.FullFileName))) System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(this.FullFileName));

            // XElement.ToString() has no XML declaration, so the rewritten file replaces the one
            // the constructor created.
            System.IO.File.WriteAllText(this.FullFileName, xmlToWrite.ToString());
        }
    } // end of class
}
