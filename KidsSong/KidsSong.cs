using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using PDSA.Common;
using System.Windows.Forms;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

namespace KidsSong
{
    #region 설정 메니저 =========================================
    public class MyItemSettings : PDSACommonBase // 속성을 바인딩할 클래스는 PDSACommonBase를 상속한다.
    {
        string _strName;
        string _strInfo;

        public string ItemName
        {
            get { return _strName; }
            set  // 값을 변경하면?
            {
                _strName = value;
                base.RaisePropertyChanged("ItemName"); // 변경된 사실을 알림
            }
        }

        public string ItemInfo
        {
            get { return _strInfo; }
            set  // 값을 변경하면?
            {
                _strInfo = value;
                base.RaisePropertyChanged("ItemInfo"); // 변경된 사실을 알림
            }
        }

        public override string ToString()
        {
            return ItemName;
        }
    }
    #endregion ===================================================

    public class MyItemManagerFlash : PDSACommonBase // View에서 표현할 데이터 클래스
    {
        #region 생성자 및 멤버 변수
        /// <summary>
        /// Element name used by LoadAll, Insert, Update and Delete.
        /// </summary>
        string TopElementName = "MyItem"; // 이건 각자 본인이 지정해서 사용하는 것임.
        XElement XmlObject = null; // 최상위 XElement
        private string _strFullFN; // 전체 경로가 포함된 파일 이름

        public MyItemManagerFlash(string strXML) // 생성자의 경우 파일의 풀네임을 받아서 멤버변수에 저장함.
        {
            this.FullFileName = strXML;
        }

        public string FullFileName
        {
            get { return this._strFullFN; }
            set { this._strFullFN = value; }
        }
        #endregion

        #region 추가부분(DataCollection)
        private List<MyItemFlash> _DataCollection = new List<MyItemFlash>();
        public List<MyItemFlash> DataCollection
        {
            get { return _DataCollection; }
            set  // 값을 변경하면
            {
                _DataCollection = value;
                base.RaisePropertyChanged("DataCollection"); // 변경된 사실을 알림
            }
        }
        #endregion

        #region [Region] CRUD 관련 메서드 =========================
        public Boolean LoadAll() // 모두 가져오기
        {
            // Cleared first so that a failed load leaves an empty list rather than the previous
            // one.
            this.DataCollection = new List<MyItemFlash>();

            try
            {
                XmlObject = XElement.Load(FullFileName);
                // Reads every MyItem element; a missing attribute or a non-numeric value throws
                // and makes LoadAll return false with DataCollection left empty.
                IEnumerable<MyItemFlash> elements = from prod in XmlObject.Descendants(TopElementName)
                                                    select new MyItemFlash()
                                                    {
                         ItemName = prod.Attribute("ItemName").Value
                         , ItemWidth = Convert.ToUInt32(prod.Attribute("Width").Value)
                         , ItemHeight = Convert.ToUInt32(prod.Attribute("Height").Value)
                         , JumpFrame = Convert.ToInt32(prod.Attribute("JumpFrame").Value)
                         , JumpLast = Convert.ToInt32(prod.Attribute("JumpLast").Value)                     
                     };
                // Assigning through the property raises DataCollection change so bound views
                // refresh.
                DataCollection = elements.ToList<MyItemFlash>();
            }

            catch { return false; }

            return true;
        }
        /// <summary>
        /// Starts an empty MyItems tree when no file could be loaded, so the first insert creates
        /// the file; no check is made for an existing ItemName, so duplicates can be written.
        /// </summary>
        public Boolean Insert(MyItemFlash entity) // 신규데이터
        {

            XElement NewElement = new XElement(TopElementName,
                 new XAttribute("ItemName", entity.ItemName),
                 new XAttribute("Width", entity.ItemWidth),
                 new XAttribute("Height", entity.ItemHeight),
                 new XAttribute("JumpFrame", entity.JumpFrame),
                 new XAttribute("JumpLast", entity.JumpLast));

            // The in-memory tree is changed first and then the whole file is rewritten from it.
            if (this.XmlObject == null) this.XmlObject = new XElement("MyItems");
            this.XmlObject.Add(NewElement);
            this.Save(XmlObject);
            return true;
        }
        /// <summary>
        /// Matches by ItemName, so the name itself cannot be changed here. SingleOrDefault throws
        /// when two elements share the name and returns null when none does.
        /// </summary>
        public Boolean Update(MyItemFlash entity) // 업데이트
        {
            XElement ModElement = (from elem in XmlObject.Descendants(TopElementName)
                                   where elem.Attribute("ItemName").Value == entity.ItemName
                                   select elem).SingleOrDefault();

            // Writes back the same name it matched on; only the four numeric attributes actually
            // change.
            ModElement.Attribute("ItemName").Value = entity.ItemName;
            ModElement.Attribute("Width").Value = entity.ItemWidth.ToString();
            ModElement.Attribute("Height").Value = entity.ItemHeight.ToString();
            ModElement.Attribute("JumpFrame").Value = entity.JumpFrame.ToString();
            ModElement.Attribute("JumpLast").Value = entity.JumpLast.ToString();

            this.Save(XmlObject);
            return true;
        }
        /// <summary>
        /// Same name matching as Update: duplicates throw, and a missing name leaves DelElement
        /// null.
        /// </summary>
        public Boolean Delete(MyItemFlash entity) // 지우기
        {
            XElement DelElement = (from elem in XmlObject.Descendants(TopElementName)
                                   where elem.Attribute("ItemName").Value == entity.ItemName
                                   select elem).SingleOrDefault();
            DelElement.Remove();
            this.Save(XmlObject);
            return true;
        }
        #endregion ===================================================

        #region 파일로 저장 ==========================================
        /// <summary>
        /// Overwrites the whole file with the serialized tree; a null tree writes nothing.
        /// </summary>
        public void Save(XElement xmlToWrite)
        {
            if (xmlToWrite != null)
            {
                // 없으면 만들어라...
                if (Path.GetDirectoryName(FullFileName).Length > 0 && !Directory.Exists(Path.GetDirectoryName(FullFileName)))
                {
                    // Creates the folder on the first save so WriteAllText does not fail on a
                    // missing path. A bare file name is in the current folder, which exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(FullFileName));
                }
                File.WriteAllText(FullFileName, xmlToWrite.ToString());
            }
        }
        #endregion ===================================================
    }

   

    /// <summary>
    /// One song entry; width and height are unsigned because LoadAll parses them with ToUInt32.
    /// </summary>
    public class MyItemFlash : PDSACommonBase // 속성을 바인딩할 클래스는 PDSACommonBase를 상속한다.
    {        
        string _strName;
        uint _width;
        uint _height;
        int _jumpFrame;
        int _jumpLast;

        public uint ItemWidth
        {
            get { return _width; }
            set  // 값을 변경하면?
            {
                _width = value;
                base.RaisePropertyChanged("ItemWidth"); // 변경된 사실을 알림
            }
        }

        public uint ItemHeight
        {
            get { return _height; }
            set  // 값을 변경하면?
            {
                _height = value;
                base.RaisePropertyChanged("ItemHeight"); // 변경된 사실을 알림
            }
        }

        public int JumpFrame
        {
            get { return _jumpFrame; }
            set  // 값을 변경하면?
            {
                _jumpFrame = value;
                base.RaisePropertyChanged("JumpFrame"); // 변경된 사실을 알림
            }
        }


        public int JumpLast
        {
            get { return _jumpLast; }
            set  // 값을 변경하면?
            {
                _jumpLast = value;
                base.RaisePropertyChanged("JumpLast"); // 변경된 사실을 알림
            }
        }

        /// <summary>
        /// Set outside this class; the tile checks these paths with File.Exists before use.
        /// </summary>
        public string _itemPath;
        public string _jpegPath;

       
        public string ItemName
        {
            get { return _strName; }
            set  // 값을 변경하면?
            {
                _strName = value;
                base.RaisePropertyChanged("ItemName"); // 변경된 사실을 알림
            }
        }

        

        public override string ToString()
        {
            return ItemName;
        }
    }
}
