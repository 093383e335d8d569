/*
 * Keeps the game's entity list and runs it each frame. Update merges queued entities, updates them
 * from the last index down and removes those marked for deletion. UpdateControl passes pad input
 * to every entity, and Draw paints the background, the game logic and then each entity. The class
 * also loads and plays the title and in-game music and the menu sound effects. LoadContent must
 * run before Draw or any music or sound call, and the GameLogic property must be set before Draw,
 * which calls into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace HotPotato
{
    using Microsoft.Xna.Framework.GamerServices;

	class World
	{
		public static Color GetLineColor()
		{
			return new Color(118, 248, 73);
		}

        /// <summary>
        /// Only Select, Chime and Buzzer are played by PlaySound; the other values pass through it
        /// silently.
        /// </summary>
        public enum Sound
        {
            Shot,
            Laser,
            Explosion,
            Select,
            Chime,
            PlasmaShot,
            MetalClank,
            BigExplosion,
            Shield,
            ShieldDone,
            ExtraMan,
            Dodge,
            Buzzer
        }
        
        private enum MusicState
        {
            None,
            MainMenuMusic,
            IGMusic
        }

        /// <summary>
        /// Entities queued to join the end of the list at the start of the next Update.
        /// </summary>
        List<Entity> mEntityListDeferred;
        /// <summary>
        /// Entities queued to join at index 0 at the start of the next Update; each is inserted at
        /// 0 in turn, so the last one queued ends up first.
        /// </summary>
        List<Entity> mEntityListDeferredFront;

        GameLogic mGameLogic;

        SpriteBatch mSpriteBatch;
        Texture2D mBackgroundTex;
        Texture2D mBackgroundTexBlank;
        /// <summary>
        /// Tint for the background; Update sets it to opaque white, which draws the texture
        /// unchanged.
        /// </summary>
        Color mBGColor;
        float mColorCycleTime;
        bool mColorCycle;
        
        int trialSongCount = 2;
        public bool inMainMenu;

        GfxMan mGfxMan;
        List<Entity> mEntityList;
        GraphicsDeviceManager mGraphicsDeviceManager;

        /// <summary>
        /// Music and sound levels use a 0-100 scale and are divided by 100 where used; music starts
        /// at 0, sound at 100.
        /// </summary>
        int mMusicLevel;
        int mSoundLevel;

        /// <summary>
        /// Seconds since mSeed was last redrawn.
        /// </summary>
        float mWiggleTimer;
        int mSeed;

        Osc mTextOsc;

        MusicState mMusicState;
        /// <summary>
        /// In-game songs, picked through the shuffled indices in mPlayList.
        /// </summary>
        List<Song> mIGSongs;
        List<int> mPlayList = new List<int>();
        /// <summary>
        /// Counts PlayIGMusic calls; taken modulo the playlist length to pick the next song, and
        /// never reset.
        /// </summary>
        int mCurrentTrack;

        int mTrackIdx;

        static Song mTitleMusic;
        SoundEffect mChimeSound;
        SoundEffect mSelectSound;
        SoundEffect mBuzzerSound;

        /// <summary>
        /// Set by PauseWorld; while true, Update runs only entities whose IsExempt returns true.
        /// </summary>
        bool mPause;
        int mTotalTrialTracks = 3;

        public World( GraphicsDeviceManager graphicMan )
		{
            mGraphicsDeviceManager = graphicMan;
            mEntityList = new List<Entity>();

            mGfxMan = new GfxMan(mGraphicsDeviceManager);

            mPause = false;
            mSeed = 1;

            mEntityListDeferred = new List<Entity>();
            mEntityListDeferredFront = new List<Entity>();

            mMusicLevel = 0;
            mSoundLevel = 100;
		}

        public void Init()
        {
        }
        
        public int MusicLevel
        {
            get { return mMusicLevel; }
            set { mMusicLevel = value; }
        }

        public int SoundLevel
        {
            get { return mSoundLevel; }
            set { mSoundLevel = value; }
        }

        /// <summary>
        /// Applies only the music level, so 80 becomes a volume of 0.8; PlaySound reads the sound
        /// level on each call instead.
        /// </summary>
        public void UpdateSoundLevels()
        {
            MediaPlayer.Volume = mMusicLevel / 100.0f;
        }

        public void LoadContent( ContentManager content )
        {
            mGfxMan.LoadContent( content );

            mSpriteBatch = new SpriteBatch( mGraphicsDeviceManager.GraphicsDevice );

            mBackgroundTexBlank = content.Load<Texture2D>("background");
            mBackgroundTex = content.Load<Texture2D>("hotpotatotitlescreen");

            mSelectSound = content.Load<SoundEffect>("Audio\\Waves\\select");
            mChimeSound = content.Load<SoundEffect>("Audio\\Waves\\selectchime");
            mBuzzerSound = content.Load<SoundEffect>("Audio\\Waves\\sound_buzzer");

            mTitleMusic = content.Load<Song>("Audio\\Music\\12_final");

            mIGSongs = new List<Song>();

            mIGSongs.Add(content.Load<Song>("Audio\\Music\\1_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\2_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\3_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\4_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\5_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\6_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\7_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\8_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\9_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\10_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\11_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\12_final"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\13"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\14"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\15"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\16"));
            mIGSongs.Add(content.Load<Song>("Audio\\Music\\17"));

            // Lets the title music loop: the handler restarts it whenever playback stops while
            // menu music is the current state.
            MediaPlayer.MediaStateChanged += new EventHandler(MediaStateChanged);
            mMusicState = MusicState.None;

            mCurrentTrack = 0;

            mTextOsc = new Osc(Osc.Type.Sine, 0.10f);
        }

        public float GetTextOscValue(float scale)
        {
            return mTextOsc.GetValue() * scale;
        }
        
        public void PlaySong(Song song)
        {
            MediaPlayer.Play(song);
        }
        
        public void PlayTitleMusic()
        {
            // Restarts only when coming from another state or after playback has stopped, so
            // calling this every menu frame does not restart the song. Volume is then fixed at 1
            // regardless of MusicLevel.
            if (mMusicState != MusicState.MainMenuMusic || MediaPlayer.State == MediaState.Stopped)
            {
                PlaySong(mTitleMusic);
                MediaPlayer.Volume = 1f;
                mMusicState = MusicState.MainMenuMusic;
            }
        }

        public void UnPauseMusic()
        {
            MediaPlayer.Resume();
        }

        public void PauseMusic()
        {
            MediaPlayer.Pause();
        }

        /// <summary>
        /// Plays the next track from a shuffled order of song indices, limited to the first
        /// mTotalTrialTracks songs in trial mode.
        /// </summary>
        public void PlayIGMusic()
        {
            int totalPlayList;
            bool trialMode = Guide.IsTrialMode;

            if (trialMode)
                totalPlayList = mTotalTrialTracks;
            else
                totalPlayList = mIGSongs.Count;

            // The order is rebuilt only when its length differs from the allowed count, as on the
            // first call or when moving between trial (3) and full (17 songs). Otherwise the same
            // order keeps cycling.
            if (mPlayList.Count != totalPlayList)
            {
                mPlayList.Clear();

                Random rand = new Random();

                for (int i = 0; i < totalPlayList; ++i)
                    mPlayList.Add(i);

                // Shuffles by swapping each position with a random one drawn from the whole list.
                for (int i = 0; i < totalPlayList; ++i)
                {
                    int idx = rand.Next(0, totalPlayList);
                    int temp = mPlayList[i];
                    mPlayList[i] = mPlayList[idx];
                    mPlayList[idx] = temp;
                }
            }

            mMusicState = MusicState.IGMusic;
            // In the full game with mCurrentTrack at 18, this picks position 18 % 17 = 1, plays
            // mIGSongs[mPlayList[1]] and moves the counter to 19.
            PlaySong(mIGSongs[mPlayList[mCurrentTrack % totalPlayList]]);
            mCurrentTrack++;
            MediaPlayer.Volume = .8f;
        }

        /// <summary>
        /// Reacts only in menu-music state, so an in-game song that ends is not replaced here.
        /// </summary>
        private void MediaStateChanged(object sender, EventArgs e)
        {
            if (MediaPlayer.State == MediaState.Stopped && mMusicState == MusicState.MainMenuMusic)
            {
                PlayTitleMusic();
            }
        }

        public void PlaySound(Sound sound)
        {
            GameSys.Instance.GetRandomF();

            // SoundLevel 100 plays at volume 1.0, and 50 plays at 0.5.
            float volume = mSoundLevel / 100.0f;

            switch (sound)
            {
                case Sound.Select:
                    mSelectSound.Play(volume);
                    break;
                case Sound.Chime:
                    mChimeSound.Play(volume);
                    break;
                case Sound.Buzzer:
                    mBuzzerSound.Play(volume);
                    break;
            }
        }

        public void AddEntity( Entity entity )
        {
            mEntityList.Add( entity );
        }

        /// <summary>
        /// Index 0 puts the entity first in draw order and last in Update's backward walk.
        /// </summary>
        public void AddEntityBack(Entity entity)
        {
            mEntityList.Insert(0, entity);
        }

        /// <summary>
        /// UpdateControl and Draw walk mEntityList with foreach, and a List changed during a
        /// foreach over it throws. From there, queue entities with these methods; they join at the
        /// start of the next Update.
        /// </summary>
        public void AddEntityDeferred(Entity entity)
        {
            mEntityListDeferred.Add(entity);
        }

        public void AddEntityDeferredFront(Entity entity)
        {
            mEntityListDeferredFront.Add(entity);
        }

        /// <summary>
        /// Sent to every entity whether or not the world is paused, once for each pad the control
        /// code reads.
        /// </summary>
        public void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            foreach (Entity e in mEntityList)
            {
                e.UpdateControl(padState, elaspedTime);
            }
        }

		public void Update( float elapsedTime )
		{
            mBGColor = new Color(1.0f, 1.0f, 1.0f, 1.0f); 

            mTextOsc.Update(elapsedTime);
            
            // Queued entities join before the update pass, so they get their first Update in this
            // same frame.
            foreach (Entity d in mEntityListDeferred)
            {
                mEntityList.Add(d);
            }

            foreach (Entity d in mEntityListDeferredFront)
            {
                mEntityList.Insert(0, d);
            }

            mEntityListDeferred.Clear();
            mEntityListDeferredFront.Clear();

            // Walks backward so that removing the current entity only shifts entries already
            // visited. A marked entity in a paused world stays listed until it is updated again.
            for (int i = mEntityList.Count - 1; i > -1; --i)
            {
                Entity e = mEntityList[i];
                if (!mPause || e.IsExempt() )
                {
                    e.Update(elapsedTime);

                    if (e.MarkForDelete)
                    {
                        // Destroyed runs before removal; MarkAllDelete leaves removal to this
                        // step, while RemoveAllEntityType removes entities without calling
                        // Destroyed.
                        e.Destroyed();
                        mEntityList.Remove(e);
                    }
                }
            }

            // About every 0.07 seconds the shared random source is reseeded from the clock's
            // millisecond and a new mSeed is drawn.
            mWiggleTimer += elapsedTime;
            if (mWiggleTimer > .07f)
            {
                mWiggleTimer = 0;
                GameSys.Instance.SeedRandom( DateTime.Now.Millisecond);
                mSeed = GameSys.Instance.GetRandom(0, 1000);
            }
		}

        public int GetEntityCount()
        {
            return mEntityList.Count();
        }

        public Entity GetEntity(int index)
        {
            return mEntityList[index];
        }

        public void ClearAllEntity()
        {
            mEntityList.Clear();
        }

        public int GetDestructableEnemyCount()
        {
            int count = 0;
            foreach (Entity e in mEntityList)
            {
                if (e.IsDestructableEnemy())
                {
                    ++count;
                }
            }
            return count;
        }

        public int GetEntityCount(string tag)
        {
            int count = 0;
            foreach (Entity e in mEntityList)
            {
                if (e.GetEntityType() == tag)
                {
                    ++count;
                }
            }

            return count;
        }

        public int GetEntityCount(Entity findEntity)
        {
            int count = 0;
            foreach (Entity e in mEntityList)
            {
                if (e.GetEntityType() == findEntity.GetEntityType())
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Removes every entity whose type string equals that of findEntity, including findEntity
        /// itself if it is listed.
        /// </summary>
        public void RemoveAllEntityType(Entity findEntity)
        {
            for (int i = mEntityList.Count - 1; i > -1; --i)
            {
                Entity e = mEntityList[i];

                if (e.GetEntityType() == findEntity.GetEntityType())
                {
                    mEntityList.Remove(e);
                }
            }
        }

        public void RemoveAllEntityType(string tag)
        {
            for (int i = mEntityList.Count-1; i > -1; --i)
            {
                Entity e = mEntityList[i];
                
                if (e.GetEntityType() == tag)
                {
                    mEntityList.Remove(e);
                }
            }
        }

        /// <summary>
        /// Only sets the flag; the entities leave the list, with Destroyed called, when Update next
        /// runs them.
        /// </summary>
        public void MarkAllDelete(string tag)
        {
            foreach (Entity e in mEntityList)
            {
                if (e.GetEntityType() == tag)
                {
                    e.MarkForDelete = true;
                }
            }
        }

        /// <summary>
        /// Returns the first match in list order, or null when none matches.
        /// </summary>
        public Entity FindEntity(string tag)
        {
            foreach (Entity e in mEntityList)
            {
                if (e.GetEntityType() == tag)
                {
                    return e;
                }
            }

            return null;
        }

		public void Draw()
		{
            // The background is stretched to the back-buffer size: title-screen art in the main
            // menu, the blank texture otherwise.
            int width = mGfxMan.GraphicsDeviceManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
            int height = mGfxMan.GraphicsDeviceManager.GraphicsDevice.PresentationParameters.BackBufferHeight;

            Rectangle screenRec = new Rectangle(0, 0, width, height);

            mSpriteBatch.Begin();
            if (inMainMenu)
                mSpriteBatch.Draw(mBackgroundTex, screenRec, mBGColor);
            else
                mSpriteBatch.Draw(mBackgroundTexBlank, screenRec, mBGColor);
            mSpriteBatch.End();

            // Game logic draws after the background and before the entities, which draw in list
            // order; FlushBatchDrawing runs once after every entity has drawn.
            mGameLogic.Draw();

             //Draw entitites
                foreach (Entity e in mEntityList)
                {
                    e.Draw(mGfxMan);
                }

                mGfxMan.FlushBatchDrawing();
		}

        public GfxMan GfxMan
        {
            get { return mGfxMan; }
            set { mGfxMan = value; }
        }

        public void PauseWorld(bool pause)
        {
            mPause = pause;
        }

        public void SaveOptions(StorageDevice device)
        {
        }

        public void LoadOptions(StorageDevice device)
        {
        }

        public void Reset()
        {
        }

        public GameLogic GameLogic
        {
            get { return mGameLogic; }
            set { mGameLogic = value; }
        }
    }
}
