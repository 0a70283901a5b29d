/*
 * Plays background music through MediaPlayer. AS_Song holds one track's loop sections and plays
 * one of them. SongsResource's PlaySong and PlayAmbient pick a song ID, create a fresh AS_Song and
 * play loop 0; the files are loaded on first play from that ID. After Load subscribes to
 * MediaPlayer state changes, a stop of a non-ambient song while Active starts the loop set by
 * SetNext, which chains sections together. Pause, Resume and StopImmediate move the status between
 * Off, Paused and Active, muting or restoring volume. The stored volume survives while music is
 * not active and is applied on the next play or resume.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ThirtySevenDaysToDie;

namespace ThirtySevenDaysToDie.Resources
{
    //a song and its loop sections
    public class AS_Song
    {
        public bool IsAmbient;

        /// <summary>
        /// Loop sections in play order, supplied by Load. IsLoaded tells Play whether LoadSong must
        /// run first.
        /// </summary>
        Song[] loops_;

        //internal
        int curID_;
        public bool IsLoaded;

        public AS_Song()
        {
            IsLoaded = false;
        }

        //load song
        public void Load(Song[] loops)
        {
            loops_ = loops;
            IsLoaded = true;
        }

        /// <summary>
        /// Indexes above the last section are clamped to it. For example, loopID 5 on a
        /// three-section song plays index 2, and a single-file song always plays index 0.
        /// </summary>
        public void Play(int loopID)
        {
            curID_ = Math.Min(loops_.Length - 1, loopID);
            MediaPlayer.Play(loops_[curID_]);            
        }

        /// <summary>
        /// Reports the global MediaPlayer state, not whether this particular song is the one
        /// playing.
        /// </summary>
        public bool isPlaying()
        {
            return (MediaPlayer.State == MediaState.Playing) ? true : false;
        }

        /// <summary>
        /// Duration of the section last played. curID_ is 0 until Play runs.
        /// </summary>
        public TimeSpan Duration
        {
            get { return loops_[curID_].Duration; }
        }
    }

    //for playing music
    public static class SongsResource
    {
        const int FADE_TIME = 1000;

        static int currentID_ = 0;
        static int nextLoopID_ = 0;
        static int fadeCtr_ = 0;


        static SongsStatus status_ = SongsStatus.Off;
        static float volume_ = 1f;
        static bool isLoaded_ = false;

        static AS_Song currentSong_;

        #region [ LOAD ]
        public static void Load(ContentManager content)
        {
            MediaPlayer.MediaStateChanged += MediaPlayer_MediaStateChanged;
            isLoaded_ = true;
        }

        /// <summary>
        /// Only a stop restarts music, and ambient songs are never chained here. Active status
        /// plays nextLoopID_, so a song loops its current section unless SetNext changes it.
        /// </summary>
        static void MediaPlayer_MediaStateChanged(object sender, EventArgs e)
        {
            if (currentSong_ == null)
                return;

            if (MediaPlayer.State == MediaState.Stopped)
                if (!currentSong_.IsAmbient)
                {
                    if (status_ == SongsStatus.Active)
                        Play(nextLoopID_);
                    else if (status_ != SongsStatus.Off)
                        return;
                }
        }
        //load song
        static void LoadSong(int songID)
        {
            // ID map: 0 is menu, -1 is the spider boss, -2 the tank boss and -3 the mothership.
            // IDs 1 to 6 load three sections each, and 7 and up load ambient (ID - 6), so 9 loads
            // ambient3.
            bool IsAmbient = false;
            Song[] songs;
            if (songID == -1)
            {
                songs = new Song[] {
                    GlobalData.ContentManager.Load<Song>("Audio/Music/spider-boss-song")};
            }
            else if (songID == -2)
            {
                songs = new Song[] {
                    GlobalData.ContentManager.Load<Song>("Audio/Music/tankbosses")};
            }
            else if (songID == -3)
            {
                songs = new Song[] {
                    GlobalData.ContentManager.Load<Song>("Audio/Music/mothershipsong")};
            }
            else if (songID == 0)
            {
                songs = new Song[] {
                    GlobalData.ContentManager.Load<Song>("Audio/Music/menu")};
            }
            else if (songID < 7)
            {
                songs = new Song[] {
                    GlobalData.ContentManager.Load<Song>("Audio/Music/Song" + songID.ToString() + "/l1"),
                    GlobalData.ContentManager.Load<Song>("Audio/Music/Song" + songID.ToString() + "/l2"),
                    GlobalData.ContentManager.Load<Song>("Audio/Music/Song" + songID.ToString() + "/l3")
                };
            }
            else
            {
                songs = new Song[] {
                    GlobalData.ContentManager.Load<Song>("Audio/Music/ambient" + (songID - 6).ToString()) };
                IsAmbient = true;
            }
            // currentSong_ must already exist; PlaySong and PlayAmbient create it before calling
            // Play.
            currentSong_.Load(songs);
            currentSong_.IsAmbient = IsAmbient;
        }
        #endregion

        #region [ AUDIO COMMANDS ]
        #region [ Play ]
        /// <summary>
        /// The files load only on the first call for a song, because Load sets IsLoaded.
        /// </summary>
        static void Play(int loopID)
        {
            if (!currentSong_.IsLoaded)
                LoadSong(currentID_);
            currentSong_.Play(loopID);
        }
        #endregion //[ Play ]
        public static void SetNext(int loopID)
        {
            nextLoopID_ = loopID;
        }
        /// <summary>
        /// Ignored while Active, so StopImmediate must come first; from Paused it proceeds. Song 0
        /// draws Next(-3, 1), meaning -3 to 0, a boss track or the menu. Song -1 picks by level
        /// name, or else a random 1 to 6.
        /// </summary>
        public static void PlaySong(int songID)
        {
            if (status_ == SongsStatus.Active)
                return;

            MediaPlayer.Volume = volume_;
            status_ = SongsStatus.Active;
            fadeCtr_ = 0;
            if (songID == 0)
                currentID_ = GlobalData.RND.Next(-3, 1);
            else if (songID == -1)
            {
                if ((GlobalData.GameManager.LevelName.Contains("tankBoss")) || (GlobalData.GameManager.LevelName.Contains("tankboss")))
                    currentID_ = -2;
                else if (GlobalData.GameManager.LevelName.Contains("spiderBoss"))
                    currentID_ = -1;
                else if (GlobalData.GameManager.LevelName.Contains("mothership"))
                    currentID_ = -3;
                else
                    currentID_ = GlobalData.RND.Next(1, 7);
            }
            else
                currentID_ = songID;

            nextLoopID_ = 0;
            currentSong_ = new AS_Song();
            Play(0);
        }
        /// <summary>
        /// A random id draws 1 to 7. Adding 6 maps it onto LoadSong's ambient range, so id 2
        /// becomes 8, which is ambient2.
        /// </summary>
        public static void PlayAmbient(int id)
        {
            if (status_ == SongsStatus.Active)
                return;

            MediaPlayer.Volume = volume_;
            status_ = SongsStatus.Active;
            //if id is -1 then random else that id
            if (id == -1)
                currentID_ = GlobalData.RND.Next(1, 8);
            else
                currentID_ = id;
            currentID_ += 6;

            nextLoopID_ = 0;
            currentSong_ = new AS_Song();
            Play(0);
        }

        //STOP
        public static void StopImmediate()
        {
            // Clearing currentSong_ makes the state-change handler return early, so this Stop does
            // not start the next loop.
            status_ = SongsStatus.Off;
            MediaPlayer.Volume = 0f;
            MediaPlayer.Stop();
            fadeCtr_ = 0;
            currentSong_ = null;
        }
        //PAUSE/RESUME
        public static void Pause()
        {
            // Volume goes to 0 but volume_ is kept, so Resume can restore it.
            if (status_ == SongsStatus.Off)
                return;
            status_ = SongsStatus.Paused;
            MediaPlayer.Volume = 0f;
            MediaPlayer.Pause();
            fadeCtr_ = 0;
        }
        public static void Resume()
        {
            // Only a paused player resumes; an Active or Off status is left as it is.
            if (status_ != SongsStatus.Paused)
                return;
            status_ = SongsStatus.Active;
            MediaPlayer.Volume = volume_;
            MediaPlayer.Resume();
        }
        #endregion //[ AUDIO COMMANDS ]


        public static void Update(GameTime time)
        {
            if (!isLoaded_)
                return;
            switch (status_)
            {
                case SongsStatus.Active:
                    break;
                case SongsStatus.Off:
                    break;
                case SongsStatus.Paused:
                    break;
            }
        }

        #region [ PROPERTIES ]
        /// <summary>
        /// The value is always stored but reaches MediaPlayer only while Active. For example,
        /// setting 0.5 while paused keeps the output at 0 until Resume applies 0.5.
        /// </summary>
        public static void SetMusicVolume(float vol)
        {
            volume_ = vol;
            if (status_ != SongsStatus.Active)
                return;
            MediaPlayer.Volume = vol;
        }
        public static float Volume
        {
            get { return volume_; }
            set
            {
                volume_ = value;
                if (status_ == SongsStatus.Active)
                    MediaPlayer.Volume = value;
            }
        }
        public static SongsStatus Status
        {
            get { return status_; }
        }
        #endregion

    }
}
