using System.Runtime.InteropServices;

namespace SHDocVw
{
    /// <summary>
    /// Type-equivalent interop stub of the browser's IWebBrowser2; no member is used.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), TypeIdentifier]
    public interface WebBrowser
    {
    }
}
