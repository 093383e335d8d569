/*
 * Maps palette indices to packed 32-bit color values through a fixed switch.
 */
using Microsoft.Xna.Framework;

namespace HotPotato
{
    class GfxSys
    {
        /// <summary>
        /// Indices 0x0 through 0xF each have their own value; any other input, such as 0x10, takes
        /// the default branch and returns 0xffffffff.
        /// </summary>
        public static uint GetColorFromPal(uint color)
        {
            switch (color)
            {
                default: return 0xffffffff;
                case 0x0: return 0xff000000;
                case 0x1: return 0xffff0000;
                case 0x2: return 0xffff5500;
                case 0x3: return 0xffffff00;
                case 0x4: return 0xffaaff00;
                case 0x5: return 0xff00aaff;
                case 0x6: return 0xff5500ff;
                case 0x7: return 0xff0000ff;
                case 0x8: return 0xffaa00ff;
                case 0x9: return 0xffff00aa;
                case 0xA: return 0xffff00ff;
                case 0xB: return 0xffff0055;
                case 0xC: return 0xff550055;
                case 0xD: return 0xffc60500;
                case 0xE: return 0xff19ff00;
                case 0xF: return 0xff00ffde;
            }
        }

        static public int TotalColors = 30;
    }
}
