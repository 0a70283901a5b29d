/*
 * Plays sound effects through XACT. SoundsList maps constants to cue names. SoundsResource loads
 * an audio engine, wave bank and sound bank from fixed paths and plays cues by name. Load must run
 * before Play, Update or the Volume setter, because each of them uses the loaded engine or bank.
 * Update must be called regularly so the engine advances queued cues, and the Volume setter pushes
 * its value into the engine's global "Volume" variable.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
namespace ThirtySevenDaysToDie.Resources
{
    /// <summary>
    /// Each value is a cue name that SoundsResource.Play looks up in the sound bank.
    /// </summary>
    public static class SoundsList
    {
        public static string THE_FORGOTTEN = "the_forgotten";
        public static string BLADES_DEATH = "blades_death";
        public static string BOMB = "bomb";
        public static string BOMB_DROP = "bomb_drop";
        public static string CREDITS_PICKUP = "credits_pickup";
        public static string DOUBLESHOT = "doubleshot";
        public static string ELITES_DEATH = "elites_death";
        public static string ENEMY_HIT = "enemy_hit";
        public static string ENEMYLASER = "enemylaser";
        public static string EXTRA_BOMB = "extra_bomb";
        public static string EXTRA_CONTINUE = "extra_continue";
        public static string EXTRA_LIFE = "extra_life";
        public static string EYE2_CARRIER_TANKCHICK_HIT = "eye2_carrier_tankchick_hit";
        public static string GO = "go";
        public static string LIGHTNING_IN_SHIELDS = "lightning_in_shields";
        public static string MECHANICAL_DEATH = "mechanical_death";
        public static string MEET_ROBOMASH1 = "meet_robomash1";
        public static string MENU_CHANGE = "menu_change";
        public static string MINI_TANK_DEATH = "mini_tank_death";
        public static string MISSLES_LAUNCH = "missles_launch";
        public static string MOTHERSHIP = "mothership";
        public static string MOTHERSHIP_ELECTRIC_BEAM = "mothership_electric_beam";
        public static string NOMATCH_MOTHERSHIP = "nomatch_mothership";
        public static string ONE = "one";
        public static string OPTION_SELECT = "option_select";
        public static string PINCHER_HEAD_FLY = "pincher_head_fly";
        public static string PINCHERHEAD2 = "pincherhead2";
        public static string PLAYER_CHANGE_COLOR = "player_change_color";
        public static string PLAYER_DEATH = "player_death";
        public static string PLAYER_GUN_UPGRADE = "player_gun_upgrade";
        public static string QUADSHOT = "quadshot";
        public static string SHIELD_HIT = "shield_hit";
        public static string SINGLESHOT = "singleshot";
        public static string SNAKES_YELLOWS_POP = "snakes_yellows_pop";
        public static string SPAWN_DEATH = "spawn_death";
        public static string SQUISHY_DEATH = "squishy_death";
        public static string TANKCHICK_DEATH = "tankchick_death";
        public static string THREE = "three";
        public static string TRIPPLESHOT = "trippleshot";
        public static string TWO = "two";
        public static string TWO_TANKS = "two_tanks";
        public static string VICTORIOUS = "victorious";
        public static string ZOOMERS_CHARGE = "zoomers_charge";
        public static string CARRIERZOOMER_CHANGE = "carrierZoomer_change";
    }
    public static class SoundsResource
    {
        private static AudioEngine ae_;
        private static WaveBank wb_;
        private static SoundBank sb_;

        static float volume_ = 1f;

        /// <summary>
        /// Countdown cues in play order. They match the values of THREE, TWO, ONE and GO.
        /// </summary>
        public static string[] CountDownCueNames = { "three", "two", "one", "go" };

        public static void Load()
        {
            // The engine is created first because both banks are built against it.
            ae_ = new AudioEngine("Common_Content/Audio/FX/audio3.xgs");
            wb_ = new WaveBank(ae_, "Common_Content/Audio/FX/FXwb.xwb");
            sb_ = new SoundBank(ae_, "Common_Content/Audio/FX/FXsb.xsb");
        }

        /// <summary>
        /// A volume of exactly 0 skips the cue instead of playing it silently. Otherwise the named
        /// cue starts once from the sound bank.
        /// </summary>
        public static void Play(string name, Vector2 position = default(Vector2), float gain = 1f)
        {
            if (SoundsResource.volume_ == 0f)
                return;

            sb_.PlayCue(name);
        }

        /// <summary>
        /// XACT needs AudioEngine.Update called regularly for cues to start and progress.
        /// </summary>
        public static void Update(GameTime time)
        {
            ae_.Update();
        }
        public static float Volume
        {
            get { return volume_; }
            set
            {
                volume_ = value;
                // How this global variable affects loudness depends on its mapping in the engine's
                // settings file.
                ae_.SetGlobalVariable("Volume", value);
            }
        }
    }
}
