/*
 * Subclasses the Flash ActiveX host to drop left and right button-down window messages before the
 * player sees them. Every other message, including button-up, goes to the base WndProc.
 */
using AxShockwaveFlashObjects;

namespace KidsSong
{
    public class myAxShockwaveFlash: AxShockwaveFlash
    {
        private const int WM_MOUSEMOVE = 512;
        private const int WM_LBUTTONDOWN = 513;

        private const int WM_LBUTTONUP = 514;
        private const int WM_LBUTTONDBLCLK = 515;
        private const int WM_RBUTTONDOWN = 516;
        private const int WM_RBUTTONUP = 517;
        private const int WM_RBUTTONDBLCLK = 518;
        private const int WM_MBUTTONDOWN = 519;
        private const int WM_MBUTTONUP = 520;
        private const int WM_MBUTTONDBLCLK = 521;

        /// <summary>
        /// The low 16 bits of a mouse message's lParam hold x; for example, 0x00C80064 &amp; 0xffff
        /// gives 0x64, which is 100, and GET_Y_LPARAM gives 0xC8, which is 200.
        /// </summary>
        private int GET_X_LPARAM(int lp) 
        { 
            return lp & 0xffff; 
        }
        private int GET_Y_LPARAM(int lp) 
        {
            return lp>>16 & 0xffff;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                // Breaking without calling base.WndProc discards the message, so the control never
                // handles the press.
                case WM_LBUTTONDOWN:
                    break;
                case WM_RBUTTONDOWN:
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

    }
}
