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

        /// <summary>
        /// A new bare file name, with no folder part, in the current folder; it holds strContent
        /// when that is not null. The caller deletes it.
        /// </summary>
        public static string CreateBare(string strContent)
        {
            string strXML = Path.GetFileName(Create(null));
            if (strContent != null) File.WriteAllText(strXML, strContent);
            return strXML;
        }
    }
}
