using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace OnlineVideo
{
    /// <summary>  
    /// Class extending the original to provide a more pleasing API.  
    /// </summary>  
    [Docking(DockingBehavior.AutoDock)]  
    [PermissionSetAttribute(SecurityAction.LinkDemand,   
        Name = "FullTrust")]  
    [PermissionSetAttribute(SecurityAction.InheritanceDemand,   
        Name = "FullTrust")]  
    [ComVisible(true)]  
    [ClassInterface(ClassInterfaceType.AutoDispatch)]  
    public class ExtendedWebBrowser : WebBrowser  
    {  
        const int WM_PARENTNOTIFY = 0x0210;
        const int WM_DESTROY = 0x0002;
        /// <summary>  
        /// Gets the native ActiveX interface.  
        /// </summary>  
        /// <value>The ActiveX interface.</value>  
        public SHDocVw.WebBrowser ActiveXBrowser
        {  
            get  
            {
                return (SHDocVw.WebBrowser)ActiveXInstance;  
            }  
        }  

        /// <summary>
        /// A WParam of WM_DESTROY reports that a child window is being destroyed, as when a
        /// page closes its window. If the browser sits directly in a TabPage inside a TabControl,
        /// that tab is removed.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_PARENTNOTIFY:
                if (!DesignMode)
                {
                    if (m.WParam.ToInt32() == WM_DESTROY)
                    {
                        TabPage tabPage = Parent as TabPage;
                        if (tabPage != null)
                        {
                            TabControl tabControl = tabPage.Parent as TabControl;
                            if (tabControl != null)
                            {
                                tabControl.TabPages.Remove(tabPage);
                            }
                        }
                    }
                }
                // Goes to DefWndProc rather than base.WndProc, so the WebBrowser's own handling of
                // this message is skipped.
                DefWndProc(ref m);
                break;

            default:
                base.WndProc(ref m);
                break;
            } 
        }
    }
}
