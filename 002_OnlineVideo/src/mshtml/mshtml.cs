using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace mshtml
{
    /// <summary>
    /// Type-equivalent interop stubs declare only the members used, and each DispId must match the
    /// COM member it binds to.
    /// </summary>
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), TypeIdentifier]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        IHTMLWindow2 parentWindow
        {
            [DispId(1034)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, DefaultMember("item"), TypeIdentifier, Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        [DispId(1167)]
        void scrollBy([In] int x, [In] int y);
        
    }
}
