/*
 * Holds one controller's state: both stick positions and the A, B, X and Start buttons. It starts
 * with the sticks at zero and every button Released until a caller fills it in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace HotPotato
{
    class JoyPadState
    {
        public PlayerIndex mPlayerIndex;

        public Vector2 LeftStickPos;
        public Vector2 RightStickPos;
        public ButtonState ButtonA;
        public ButtonState ButtonB;
        public ButtonState ButtonX;
        public ButtonState ButtonStart;

        public JoyPadState()
        {
            LeftStickPos = new Vector2();
            RightStickPos = new Vector2();
            ButtonA = ButtonState.Released;
            ButtonB = ButtonState.Released;
            ButtonX = ButtonState.Released;
            ButtonStart = ButtonState.Released;
        }
    }
}
