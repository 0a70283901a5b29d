using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Levels;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Bosses.Mothership;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Objects.Bosses.TankBoss;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.UI;
using Xunit;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// Through the real game started by GameDriver: each boss level is loaded as the game
    /// loads a level named on the command line (GlobalData.ToLoad), the boss is fought through its
    /// phases by hits as a player's bullet deals them, and the level is won. Then the phase rules
    /// the bosses rest on.
    /// </summary>
    public class BossTests : IDisposable
    {
        public void Dispose()
        {
            MessageBox.IsVisible = false;
            if (GlobalData.MenuManager != null && !GameData.IsLoading)
                GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "MAIN2" }), 0);
        }

        /// <summary>
        /// From wherever the game is, to play in the named level: intro and sign-in as a player
        /// (A, then B for guest), the level loaded as PlayerManager loads GlobalData.ToLoad, A on
        /// the loading screen, B on the level's opening dialog.
        /// </summary>
        static LevelData PlayLevel(string name)
        {
            GameDriver.PastTheStart();
            GlobalData.GameType = GameType.Single;
            GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "LOADLEVEL", name }), 0);
            Assert.True(GameDriver.FramesUntil(() =>
            {
                if (GlobalData.GlobalState == GlobalState.Loading && !GameData.IsLoading)
                    GameDriver.Press(Keys.Space);
                GameDriver.CloseDialog();
                return GlobalData.GlobalState == GlobalState.Game && GlobalData.GameManager.LevelState == LevelState.Running
                    && !UIManager.CountDown && GameData.LEVEL.LevelData.LevelTime > 1500;
            }, 4000));
            Assert.Equal(name, GlobalData.GameManager.LevelName);
            return GameData.LEVEL.LevelData;
        }

        /// <summary>
        /// Waits for the dialog the boss raised on its phase change to be shown, then closes it.
        /// </summary>
        static void SeeDialog(Dialog raised)
        {
            Assert.NotNull(raised);
            Assert.True(GameDriver.FramesUntil(() => DialogManager.IsVisible, 120));
            Assert.Same(raised, DialogManager.ActiveDialog);
            Assert.True(GameDriver.PlayUntil(() => !DialogManager.IsVisible && GlobalData.GameManager.LevelState == LevelState.Running, 600));
        }

        /// <summary>
        /// Hits the part as a player's bullet does (part.TakeDamage(ProjectileA.DAMAGE, bullet)),
        /// with a bullet of the part's colour, until it is dying.
        /// </summary>
        static void Shoot(GameObject part)
        {
            ProjectileA bullet = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
            bullet.Initialize(part.ObjectColor == ObjectColor.blue ? ObjectColor.blue : ObjectColor.red, part.Position, 0f, 0);
            while (part.isAlive && !part.isDying)
                part.TakeDamage(ProjectileA.DAMAGE, bullet);
            bullet.Kill();
        }

        static string Song()
        {
            return MediaPlayer.Queue.ActiveSong == null ? null : MediaPlayer.Queue.ActiveSong.Name;
        }

        [Fact]
        public void TheTankBossLosesShieldsAndGunsChargesInPhaseTwoAndDiesAndTheLevelIsWon()
        {
            LevelData level = PlayLevel("Arena_2_tankBoss");
            TankBoss boss = level.TankBosses.GameObjects.Single(b => b.isAlive);
            Dialog raised = null;
            boss.OnPlayDialog += d => raised = d;
            Assert.Equal("Robomash", boss.Name);
            Assert.Equal(GameObjectPhase.p1, boss.BossPhase);
            Assert.Equal(4, boss.Shields.Count);
            Assert.Equal(4, boss.Guns.Count);
            Assert.Equal("tankbosses", Song());

            // The player's colour switch (LB, Q) goes both ways, as blue parts need blue shots.
            Player player = level.Players.GameObjects[0];
            ObjectColor first = player.ObjectColor;
            GameDriver.Press(Keys.Q);
            Assert.NotEqual(first, player.ObjectColor);
            GameDriver.Press(Keys.Q);
            Assert.Equal(first, player.ObjectColor);

            foreach (GameObject part in boss.Shields.GameObjects.Concat<GameObject>(boss.Guns.GameObjects).Where(p => p.isAlive).ToList())
                Shoot(part);
            Assert.True(GameDriver.PlayUntil(() => boss.BossPhase == GameObjectPhase.p2, 60));
            SeeDialog(raised);

            // Phase two plants bombs and charges twice as often: the charge line is lit while a
            // bomb is planted, then the boss charges at CHARGESPEED / 50 per update.
            Assert.Equal(5000, boss.BOMBCD);
            Assert.Equal(1500, boss.BOMPLANTBCD);
            Assert.True(GameDriver.PlayUntil(() => level.MegaBombs.Count > 0 && boss.MaxVelocity == boss.CHARGESPEED / 50, 1200));

            Shoot(boss);
            Assert.True(GameDriver.PlayUntil(() => GlobalData.GameManager.LevelState == LevelState.Win, 900));
            Assert.Equal(1, level.KILLS_TBS);
        }

        [Fact]
        public void TheSpiderBossLosesShieldThenEyesAndHornsAndDiesAndTheLevelIsWon()
        {
            LevelData level = PlayLevel("Arena_3_spiderBoss");
            SpiderBoss boss = level.SpiderBoss.GameObjects[0];
            Dialog raised = null;
            boss.OnPlayDialog += d => raised = d;
            Assert.Equal("Forgotten", boss.Name);
            Assert.Equal(3, boss.Path.Count);
            Assert.Equal(GameObjectPhase.p1, boss.BossPhase);
            Assert.True(boss.Shield.isAlive);
            Assert.Equal(4, boss.Eyeballs.Count);
            Assert.Equal(2, boss.Horns.Count);
            Assert.Equal("spider-boss-song", Song());

            Shoot(boss.Shield);
            Assert.True(GameDriver.PlayUntil(() => boss.BossPhase == GameObjectPhase.p2, 60));
            SeeDialog(raised);
            Assert.All(boss.Eyeballs.GameObjects, e => Assert.Equal(GameObjectPhase.p2, e.BossPhase));
            Assert.True(GameDriver.PlayUntil(() => level.Webs.Count > 0 && level.Torpedos.Count > 0, 600));

            raised = null;
            foreach (GameObject part in boss.Eyeballs.GameObjects.Concat<GameObject>(boss.Horns.GameObjects).Where(p => p.isAlive).ToList())
                Shoot(part);
            Assert.True(GameDriver.PlayUntil(() => boss.BossPhase == GameObjectPhase.p3, 60));
            SeeDialog(raised);

            Shoot(boss);
            Assert.True(GameDriver.PlayUntil(() => GlobalData.GameManager.LevelState == LevelState.Win, 900));
            Assert.Contains("Forgotten", level.KILLNAMES);
        }

        [Fact]
        public void TheMothershipLosesShieldWingsAndBodyAndDiesAndTheLevelIsWon()
        {
            LevelData level = PlayLevel("Arena_4_mothership");
            Mothership boss = level.Mothership.GameObjects[0];
            Dialog raised = null;
            boss.OnPlayDialog += d => raised = d;
            Assert.Equal("Mothership", boss.Name);
            Assert.Equal(2, boss.Path.Count);
            Assert.Equal(GameObjectPhase.p1, boss.BossPhase);
            Assert.True(boss.Shield.isAlive);
            Assert.Equal(4, level.Gates.Count);
            Assert.Equal("mothershipsong", Song());
            Assert.True(GameDriver.PlayUntil(() => level.Lasers.Any(l => l.Enabled), 300));

            // The level's goals send an Elite through each gate in turn; each one killed cuts a
            // link, and the fourth takes the shield down.
            Assert.True(GameDriver.PlayUntil(() =>
            {
                foreach (GameObject elite in level.Elites.GameObjects.Where(e => e.isAlive && !e.isDying).ToList())
                    Shoot(elite);
                return boss.BossPhase == GameObjectPhase.p2;
            }, 6000));
            Assert.Equal(4, level.KILLS_ELITES);
            Assert.False(boss.Shield.isAlive);
            SeeDialog(raised);

            raised = null;
            foreach (MothershipWing wing in boss.Wings.GameObjects)
                foreach (GameObject gun in wing.Guns)
                    Shoot(gun);
            foreach (GameObject gun in boss.Body.Guns)
                Shoot(gun);
            Assert.True(GameDriver.PlayUntil(() => boss.BossPhase == GameObjectPhase.p3, 300));
            Assert.Equal(0, boss.Wings.Count);
            Assert.False(boss.Body.isAlive);
            SeeDialog(raised);

            Shoot(boss);
            Assert.True(GameDriver.PlayUntil(() => GlobalData.GameManager.LevelState == LevelState.Win, 900));
            Assert.Contains("Mothership", level.KILLNAMES);
        }

        class PhasedObject : GameObject
        {
            public void To(GameObjectPhase phase)
            {
                ChangePhase(phase);
            }
        }

        [Fact]
        public void APhaseChangePlaysTheDialogGivenForThatPhaseOnly()
        {
            GameDriver.Start();
            Dialog forP2 = new Dialog(0, new List<string>());
            Dialog forDying = new Dialog(0, new List<string>());
            PhasedObject boss = new PhasedObject();
            List<Dialog> played = new List<Dialog>();
            boss.OnPlayDialog += played.Add;
            // A level's DIALOG_n property is given to phase n: DIALOG_1 is p2, DIALOG_3 is dying.
            boss.AddDialog((GameObjectPhase)1, forP2);
            boss.AddDialog((GameObjectPhase)3, forDying);

            boss.To(GameObjectPhase.p2);
            Assert.Equal(new[] { forP2 }, played);
            Assert.Equal(GameObjectPhase.p2, boss.BossPhase);

            // A phase with no dialog plays none; setting BossPhase plays none either.
            boss.To(GameObjectPhase.p3);
            boss.BossPhase = GameObjectPhase.dying;
            Assert.Equal(new[] { forP2 }, played);

            boss.To(GameObjectPhase.dying);
            Assert.Equal(new[] { forP2, forDying }, played);
        }

        [Fact]
        public void TheColourSwitchGoesFromNoneToBlueAndThenBetweenBlueAndRed()
        {
            PhasedObject o = new PhasedObject();
            o.Toggle_Color();
            Assert.Equal(ObjectColor.blue, o.ObjectColor);
            o.Toggle_Color();
            Assert.Equal(ObjectColor.red, o.ObjectColor);
            o.Toggle_Color();
            Assert.Equal(ObjectColor.blue, o.ObjectColor);
        }
    }
}
