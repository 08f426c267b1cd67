using System.IO;

namespace Tests
{
    static class TempXml
    {
        /// <summary>
        /// A new path in the temp folder, holding strContent when it is not null.
        /// </summary>
        public static string Create(string strContent)
        {
            string strXML = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            if (strContent != null) File.WriteAllText(strXML, strContent);
            return strXML;
        }
    }
}
