/*
 * Wraps a native touch-pad object, obtained once from the app core in the constructor, and
 * forwards touch, movement and mode calls to it through Module1. MouseClick works differently: it
 * fetches the remote communicator on every call and sends a fixed sequence of calls through it at
 * the given coordinates.
 */
using System.Runtime.InteropServices;






namespace IvyCoreBridge
{
    public class IRemoteTouchPad
    {
        private static int CENTER_X = 525;
        private static int CENTER_Y = 550;
        private static int LEFT = 150;
        private static int TOP = 160;
        private static int RIGHT = 900;
        private static int BOTTOM = 940;
        /// <summary>
        /// Static initializers run in textual order, so these two must stay below RIGHT, LEFT,
        /// BOTTOM and TOP. They evaluate once, to 750 and 780.
        /// </summary>
        private static int WIDTH_OF_DISPLAY = RIGHT - LEFT;
        private static int HEIGHT_OF_DISPLAY = BOTTOM - TOP;
        private static float SENSITIVITY = 0.5F;

        private unsafe global::IRemoteTouchPad* m_impl;

        private unsafe IRemoteCommunicator* rc;

        public unsafe IRemoteTouchPad()
        {
            m_impl = Module1.GetTouchPad(Module1.GetAppCore());
        }

        private unsafe void getHardwareCoordinates(float x, float y, float* newx, float* newy)
        {
            *newx = (float)(LEFT + ((double)x / SENSITIVITY) * WIDTH_OF_DISPLAY);
            *newy = (float)(TOP + ((double)y / SENSITIVITY) * HEIGHT_OF_DISPLAY);
        }

        public unsafe void MouseClick(int x, int y)
        {
            // Each click replaces rc with a freshly fetched communicator before the mp, ms, three
            // mq and mr calls, which go out in that order.
            rc = Module1.GetRemoteCommunicator();
            Module1.mp(rc);
            Module1.ms(rc);
            Module1.mq(rc, 13, x, y, 0, 0, 0);
            Module1.mq(rc, 11, x, y, 0, 0, 1);
            Module1.mq(rc, 12, x, y, 0, 0, 1);
            Module1.mr(rc);
        }

        public unsafe void TouchUp(int tapCount)
        {
            Module1.TouchUp(m_impl, tapCount);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsMoved()
        {
            return Module1.IsMoved(m_impl);
        }

        public unsafe void SetSensitivity(int moveCount, float x, float y)
        {
            Module1.SetSensitivity(m_impl, moveCount, x, y);
        }

        public unsafe void SetNavigationOnly()
        {
            Module1.SetNavigationOnly(m_impl);
        }

        public unsafe void SetChVolOnly()
        {
            Module1.SetChVolOnly(m_impl);
        }
    }
}
