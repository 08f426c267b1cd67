/*
 * Declares the few MSHTML COM interfaces needed to reach a page's body and root element, set an
 * element's attributes and style overflow, and scroll its window. Each interface is imported by
 * GUID and marked for type equivalence. The IDispatch interfaces are called late-bound through the
 * DispId on each member, so the order in which members are declared does not matter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace mshtml
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        IHTMLWindow2 parentWindow
        {
            [DispId(1034)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, DefaultMember("item"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        [DispId(1167)]
        void scrollBy([In] int x, [In] int y);
        
    }

    /// <summary>
    /// Empty base that only gives IHTMLDocument2 its declared parent; it adds no callable members.
    /// </summary>
    [ComImport, Guid("626FC520-A41E-11CF-A731-00A0C9082637"), TypeIdentifier]
    public interface IHTMLDocument
    {
    }

    /// <summary>
    /// Empty base of IHTMLWindow2, declared only to complete its inheritance.
    /// </summary>
    [ComImport, Guid("332C4426-26CB-11D0-B483-00C04FD90119"), TypeIdentifier]
    public interface IHTMLFramesCollection2
    {
    }

    /// <summary>
    /// The document's members are reached through IDispatch, so only their DispIds matter.
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface HTMLDocument
    {
        IHTMLElement body
        {
            [DispId(1004)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        IHTMLElement documentElement
        {
            [DispId(1075)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface IHTMLElement
    {
        /// <summary>
        /// lFlags is passed unchanged to MSHTML's setAttribute, and the value is marshalled as a
        /// VARIANT.
        /// </summary>
        [DispId(-2147417611)]
        void setAttribute([In, MarshalAs(UnmanagedType.BStr)] string strAttributeName, [In, MarshalAs(UnmanagedType.Struct)] object AttributeValue, [In] int lFlags);

        IHTMLStyle style
        {
            [DispId(-2147418038)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface IHTMLStyle
    {
        string overflow
        {
            // Write-only here: assigning a string such as hidden sets the CSS overflow of the
            // element's style.
            [DispId(-2147413102)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
