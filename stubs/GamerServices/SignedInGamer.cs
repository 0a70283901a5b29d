// Stand-in for the gamer types of Microsoft.Xna.Framework.GamerServices (XNA 4.0): Gamer,
// SignedInGamer, SignedInGamerCollection, GamerPrivileges and the sign-in event arguments, which
// MonoGame does not have. A profile is a local one: the first signed in is this machine's user,
// each later one a guest of it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private static readonly List<SignedInGamer> signedIn_ = new List<SignedInGamer>();
        private static readonly SignedInGamerCollection signedInGamers_ = new SignedInGamerCollection(signedIn_);

        public string Gamertag { get; protected set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers_; }
        }

        internal static void Add(SignedInGamer gamer)
        {
            signedIn_.Add(gamer);
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        private SignedInGamer(string gamertag, PlayerIndex playerIndex, bool isGuest)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            IsGuest = isGuest;
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsGuest { get; private set; }
        public GamerPrivileges Privileges { get; private set; }

        /// <summary>
        /// A local profile is on the stand-in service; its guests are not.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return !IsGuest; }
        }

        /// <summary>
        /// The first profile takes this machine's user name; later ones are its guests,
        /// "name (1)", "name (2)", as the Xbox names them.
        /// </summary>
        internal static void SignIn(PlayerIndex playerIndex)
        {
            bool isGuest = SignedInGamers.Count > 0;
            string gamertag = Environment.UserName;
            if (isGuest)
                gamertag += " (" + SignedInGamers.Count + ")";
            SignedInGamer gamer = new SignedInGamer(gamertag, playerIndex, isGuest);
            Add(gamer);
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }
    }

    public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        /// <summary>
        /// The profile signed in on that pad, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index)
                        return gamer;
                return null;
            }
        }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public sealed class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public sealed class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
