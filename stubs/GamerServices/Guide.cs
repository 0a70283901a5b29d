// Stand-in for Microsoft.Xna.Framework.GamerServices.Guide (XNA 4.0), the Xbox LIVE sign-in and
// marketplace service, which MonoGame does not have. This copy is unpaid: IsTrialMode answers true
// unless a test's own call sets SimulateTrialMode to false. No Guide screen exists here: a sign-in
// is done at once and the marketplace sells nothing, so no stand-in dialog is ever left open.
using System;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool simulateTrialMode_ = true;

        /// <summary>
        /// True while the copy is unpaid; nothing here can pay for it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode_; }
        }

        /// <summary>
        /// XNA's switch for trying the paid game; only a test sets it.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode_; }
            set { simulateTrialMode_ = value; }
        }

        /// <summary>
        /// True while a Guide screen is open; the stand-in opens none.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs a local profile in on the pad whose A confirmed the prompt, or with none held, on
        /// the first pad without a profile, and raises SignedInGamer.SignedIn. A pad that already
        /// has a profile keeps it.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            PlayerIndex pad = PlayerIndex.One;
            bool found = false;
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four && !found; i++)
            {
                if (GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                {
                    pad = i;
                    found = true;
                }
            }
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four && !found; i++)
            {
                if (Gamer.SignedInGamers[i] == null)
                {
                    pad = i;
                    found = true;
                }
            }
            if (Gamer.SignedInGamers[pad] == null)
                SignedInGamer.SignIn(pad);
        }

        /// <summary>
        /// There is no marketplace here: nothing is bought and the copy stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
