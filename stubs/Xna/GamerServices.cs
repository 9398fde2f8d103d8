// Stands in for the XNA Framework 3.1: gamer services. The game is unpaid (trial mode): only a test may
// set it paid. The marketplace is offered and sells nothing.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivilegeException : Exception { }

    public static class Guide
    {
        static Guide()
        {
            IsTrialMode = true;
        }

        public static bool IsTrialMode { get; internal set; }
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Screen.Print("marketplace offered to player " + player + "; nothing is sold here");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Screen.Print("sign-in offered");
        }
    }
}
