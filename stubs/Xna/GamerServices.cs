// Stand-in for the XNA Framework 3.0's gamer services: the guide signs profiles in on LIVE and
// opens no real marketplace, so the game stays unpaid: IsTrialMode is true until a test's own
// call sets SimulateTrialMode to false.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GameDefaults
    {
        public bool MoveWithRightThumbStick { get { return false; } }
    }

    public class SignedInGamer
    {
        static readonly List<SignedInGamer> sSignedIn = new List<SignedInGamer>();

        SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            GameDefaults = new GameDefaults();
        }

        public static IReadOnlyList<SignedInGamer> SignedInGamers { get { return sSignedIn; } }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return true; } }
        public GameDefaults GameDefaults { get; private set; }

        internal static bool SignIn(PlayerIndex playerIndex)
        {
            if (sSignedIn.Exists(g => g.PlayerIndex == playerIndex))
            {
                return false;
            }
            sSignedIn.Add(new SignedInGamer(playerIndex));
            return true;
        }

        internal static void SignOutAll()
        {
            sSignedIn.Clear();
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        static Guide()
        {
            SimulateTrialMode = true;
        }

        public static bool SimulateTrialMode { get; set; }
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// Signs in a profile, on LIVE, on the lowest-numbered connected pad that has none.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Four; pad++)
            {
                if (GamePad.GetState(pad).IsConnected && SignedInGamer.SignIn(pad))
                {
                    Console.WriteLine("guide: sign-in " + pad);
                    return;
                }
            }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("guide: marketplace " + player);
        }

        internal static void Reset()
        {
            SimulateTrialMode = true;
            SignedInGamer.SignOutAll();
        }
    }
}
