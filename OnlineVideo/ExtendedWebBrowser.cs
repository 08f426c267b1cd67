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
        /// <summary>
        /// Same value as the literal 528 that WndProc matches on.
        /// </summary>
        const int WM_PARENTNOTIFY = 0x0210;  //528
        /// <summary>
        /// Matched as the literal 2 against the WParam of WM_PARENTNOTIFY.
        /// </summary>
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
        /// A WParam of 2 (WM_DESTROY) reports that a child window is being destroyed, as when a
        /// page closes its window. If the browser sits directly in a TabPage inside a TabControl,
        /// that tab is removed.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case 528://WM_PARENTNOTIFY:
                if (!DesignMode)
                {
                    if (m.WParam.ToInt32() == 2)
                    {
                        TabPage p1 = Parent as System.Windows.Forms.TabPage;
                        if (p1 != null)
                        {
                            System.Windows.Forms.TabControl c1 = p1.Parent as System.Windows.Forms.TabControl;
                            if (c1 != null)
                            {
                                c1.TabPages.Remove(p1);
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
