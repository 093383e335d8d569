/*
 * Runs a loading splash screen that also hosts a list of entities. LoadContent loads the font,
 * textures and intro sound, fills a slogan list, picks one slogan at random and plays the sound;
 * it must run before Update and Draw, which use those assets and the oscillator it creates. Each
 * Update advances a timer that fades a logo overlay in after six seconds. It then merges deferred
 * entities and updates the list back to front, dropping those marked for deletion. Draw paints a
 * full-screen background, the slogan, a loading label and the fading logo, then every entity
 * through GfxMan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HotPotato
{
    class QUARIZASplashScreen
    {
        private enum MusicState
        {
            None,
            MainMenuMusic,
            IGMusic,
        };

        public enum Sound
        {
            DORSANEXIntro,
        };


        SpriteBatch mSpriteBatch;
        Texture2D mBackgroundTex;
        /// <summary>
        /// Drawn full-screen first; dorsanexLogoTexture is then drawn over it with the fading
        /// alpha.
        /// </summary>
        Texture2D splashTexture;
        Texture2D dorsanexLogoTexture;
        Color mBGColor;

        public static Color GetLineColor()
        {
            return new Color(251, 194, 71);
        }

        List<String> slogans = new List<string>();
        int sloganIndex = 0;

        /// <summary>
        /// Alpha of the logo overlay, which starts almost transparent at 1 and rises by
        /// fadeIncrement per step. The steps run 1, 4, ... 253, 256, so 85 steps reach full
        /// opacity, and Draw clamps 256 to 255.
        /// </summary>
        int alphaValue = 1;
        /// <summary>
        /// Becomes 1 once alphaValue reaches 255, which stops further fading.
        /// </summary>
        int fadecount = 0;
        int fadeIncrement = 3;
        /// <summary>
        /// Seconds between fade steps. At 60 Hz the countdown needs two frames to reach zero and
        /// the remainder is dropped on reset, so the fade takes about 85 × 2 frames ≈ 2.8 s.
        /// </summary>
        double fadeDelay = .025;

        /// <summary>
        /// Seconds accumulated over all Update calls; fading starts once this passes 6.
        /// </summary>
        double timecount = 0;

        SpriteFont mFont;

        GfxMan mGfxMan;
        List<Entity> mEntityList;

        GraphicsDeviceManager mGraphicsDeviceManager;
        
        int mMusicLevel;
        int mSoundLevel;

        float mWiggleTimer;
        int mSeed;

        Osc mTextOsc;

        SoundEffect mDORSANEXIntro;

        bool mPause;

        GameLogic mGameLogic;

        public QUARIZASplashScreen(GraphicsDeviceManager graphicMan)
        {
            mGraphicsDeviceManager = graphicMan;
            mEntityList = new List<Entity>();
            mGfxMan = new GfxMan(mGraphicsDeviceManager);            
            mPause = false;
            mSeed = 1;
            mEntityListDeferred = new List<Entity>();
            mEntityListDeferredFront = new List<Entity>();

            // Levels are percentages, divided by 100 where they are applied.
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
        /// Only the music level is applied here, so 50 gives MediaPlayer.Volume 0.5; PlaySound
        /// reads the sound level each time a sound plays.
        /// </summary>
        public void UpdateSoundLevels()
        {
            MediaPlayer.Volume = mMusicLevel / 100f;
        }

        public void LoadContent(ContentManager content)
        {  
            mGfxMan.LoadContent(content);
            
            mFont = content.Load<SpriteFont>("ywd_font");
            mSpriteBatch = new SpriteBatch(mGraphicsDeviceManager.GraphicsDevice);

            mBackgroundTex = content.Load<Texture2D>("ixmeMexLogo");
            splashTexture = content.Load<Texture2D>("BlackScreen");
            dorsanexLogoTexture = content.Load<Texture2D>("ixmeMexLogo");

            mDORSANEXIntro = content.Load<SoundEffect>("Audio\\Waves\\DORSANEX_sound");

            slogans.Add("Old School, New Technology");
            slogans.Add("Creating Videogames since 1923");
            slogans.Add("Nothing worth having is easy");
            slogans.Add("You play to Play, not to Finish");
            slogans.Add("Because making spreadsheets is boring");
            slogans.Add("Why work, when you can play");
            slogans.Add("The #1 cause of Carpal Tunnel since 1923");
            slogans.Add("Building an Empire, one Pixel at a time");
            slogans.Add("So many Pixels, so little Time");
            slogans.Add("240 Billion calculations per second");
            slogans.Add("Not Old School. The Only School");
            slogans.Add("Shall we play a game?");
            slogans.Add("Because productive work is overrated");
            slogans.Add("1 Pixel is not functioning correctly");
            slogans.Add("You've made the right choice");
            slogans.Add("Gamers are people, too");
            slogans.Add("We make games so you don't have to");
            slogans.Add("There's a spider on your shoulder");
            slogans.Add("Press Play On Tape");
            slogans.Add("Load '*',8,1 ; Run");
            slogans.Add("This is why electricity was invented");            
            slogans.Add("Viva la Revolucion");
            slogans.Add("Cognito Ergo Game");
            slogans.Add("We are Huge Popular");
            slogans.Add("We can do a lot of stuff, dude");
            slogans.Add("Pix-el :noun: the smallest element of an image");
            slogans.Add("2600 + 5200 + 7800 = 360");
            slogans.Add("a long time ago, in a console far far away...");
            slogans.Add("All the cool kids are doing it");
            slogans.Add("This is my favorite part");
            slogans.Add("Wait for it...wait for it...and...now!");
            slogans.Add("A Pixel is a Terrible Thing to Waste");
            slogans.Add("Better living through pixels");
            slogans.Add("This is very important");
            slogans.Add("2,233 lines of code to entertain you");
            slogans.Add("Legally, this console is a WMD. Look it up.");
            slogans.Add("Not because we have to.Because we want to");
            slogans.Add("Play more");
            slogans.Add("You made the right decision");
            slogans.Add("Real life is overrated.");
            slogans.Add("Hello");
            slogans.Add("Dont you wish your girlfriend was hot like me");
            slogans.Add("Go outside and play. Just kidding. Press Start.");

            // Random.Next excludes its upper bound, so the index stays within 0..slogans.Count -
            // 1.
            sloganIndex = RandomNumber(0, slogans.Count);

            PlaySound(Sound.DORSANEXIntro);

            // Sine oscillator at 0.1, giving values from 0.5 to 1.5 over a 0.2 s cycle.
            mTextOsc = new Osc(Osc.Type.Sine, .1f);
        }

        int RandomNumber(int min, int max)
        {
            Random random = new Random();
            return random.Next(min, max);
        }

        /// <summary>
        /// Scales the oscillator's 0.5–1.5 output, so scale 10 gives 5 to 15.
        /// </summary>
        public float GetTextOscValue(float scale)
        {
            return mTextOsc.GetValue() * scale;
        }

        public void PlaySound(Sound sound)
        {
            GameSys.Instance.GetRandomF();
            // Converts the percentage to the 0–1 volume that SoundEffect.Play takes; the default
            // 100 plays at full volume.
            float volume = mSoundLevel / 100f;

            switch (sound)
            {
                case Sound.DORSANEXIntro:
                    mDORSANEXIntro.Play(volume);
                    break;
            }
        }            

        /// <summary>
        /// Appended entities are updated first, since Update walks the list from the end, and drawn
        /// last, on top of the others.
        /// </summary>
        public void AddEntity(Entity entity)
        {            
            mEntityList.Add(entity);
        }

        /// <summary>
        /// Index 0 means the entity is drawn first, beneath the rest, and updated last.
        /// </summary>
        public void AddEntityBack(Entity entity)
        {
            mEntityList.Insert(0, entity);            
        }

        //Used for creating entities within the entity update call
        List<Entity> mEntityListDeferred;
        /// <summary>
        /// Each entry is inserted at index 0 in turn, so deferring A then B leaves B ahead of A.
        /// </summary>
        List<Entity> mEntityListDeferredFront;

        /// <summary>
        /// Lets an entity add another during its own Update without changing mEntityList mid-loop;
        /// the next Update merges the new entity before updating.
        /// </summary>
        public void AddEntityDeferred(Entity entity)
        {
            mEntityListDeferred.Add(entity);
        }

        public void AddEntityDeferredFront(Entity entity)
        {
            mEntityListDeferredFront.Add(entity);
        }

        public void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            // Every entity receives input, paused or not. A List enumerated with foreach throws if
            // it is changed, so entities reacting here must use the deferred adds.
            foreach (Entity entity in mEntityList)
            {
                entity.UpdateControl(padState, elaspedTime);
            }
        }

        public void Update(float elapsedTime)
        {
            // Values between 0 and 1 are read as the float overload, so this is opaque white.
            // mBGColor is never read.
            mBGColor = new Color(1, 1, 1, 1f);           

            timecount += elapsedTime;

            // After six seconds, one fade step happens each time fadeDelay counts down to zero,
            // until fadecount is set.
            if (timecount > 6)
            {
                if (fadecount < 1)
                {
                    fadeDelay -= elapsedTime;
                    if (fadeDelay <= 0)
                    {
                        fadeDelay = .025;
                        alphaValue += fadeIncrement;
                        if (alphaValue >= 255)
                        {
                            fadecount++;
                        }
                    }
                }             
            }           

            mTextOsc.Update(elapsedTime);

            // Merging before the update loop gives new entities their first Update in this same
            // frame.
            foreach (Entity entity in mEntityListDeferred)
            {
                mEntityList.Add(entity);
            }

            foreach (Entity entity in mEntityListDeferredFront)
            {
                mEntityList.Insert(0, entity);
            }

            mEntityListDeferred.Clear();
            mEntityListDeferredFront.Clear();
                        
            // Walking from the end lets Remove drop the current entity without shifting any entity
            // still to be visited. While paused, only exempt entities update, so marked non-exempt
            // entities stay in the list until the world is unpaused.
            for (int index = mEntityList.Count - 1; index > -1; index--)
            {
                Entity entity = mEntityList[index];
                if (mPause == false || entity.IsExempt())
                {
                    entity.Update(elapsedTime);

                    if (entity.MarkForDelete)
                    {
                        entity.Destroyed();
                        mEntityList.Remove(entity);
                    }
                }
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

            foreach (Entity entity in mEntityList)
            {
                if (entity.IsDestructableEnemy())
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Matches by exact, case-sensitive string equality on GetEntityType.
        /// </summary>
        public int GetEntityCount(string tag)
        {
            int count = 0;

            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == tag)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Counts by type name, not by reference, so findEntity itself is counted when it is in the
        /// list.
        /// </summary>
        public int GetEntityCount(Entity findEntity)
        {
            int count = 0;

            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == findEntity.GetEntityType())
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Removes immediately and without calling Destroyed, unlike the MarkForDelete path in
        /// Update.
        /// </summary>
        public void RemoveAllEntityType(Entity findEntity)
        {
            for (int index = mEntityList.Count - 1; index > -1; index--)
            {
                Entity entity = mEntityList[index];
                if (entity.GetEntityType() == findEntity.GetEntityType())
                {
                    mEntityList.Remove(entity);
                }
            }
        }

        public void RemoveAllEntityType(string tag)
        {
            for (int index = mEntityList.Count - 1; index > -1; index--)
            {
                Entity entity = mEntityList[index];
                if (entity.GetEntityType() == tag)
                {
                    mEntityList.Remove(entity);
                }
            }
        }

        /// <summary>
        /// Only flags entities; the next Update calls Destroyed and removes them, subject to the
        /// pause rule.
        /// </summary>
        public void MarkAllDelete(string tag)
        {
            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == tag)
                {
                    entity.MarkForDelete = true;
                }
            }
        }

        /// <summary>
        /// Returns the first match in list order, or null when none matches.
        /// </summary>
        public Entity FindEntity(string tag)
        {
            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == tag)
                {
                    return entity;
                }
            }

            return null;
        }

        public void Draw()
        {
            int backBufferWidth = mGfxMan.GraphicsDeviceManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
            int backBufferHeight = mGfxMan.GraphicsDeviceManager.GraphicsDevice.PresentationParameters.BackBufferHeight;

            Rectangle r = new Rectangle(0, 0, backBufferWidth, backBufferHeight);

            string sloganText = slogans[sloganIndex];
            string loadingText = "LOADING";

            // Centers each text horizontally: a 1280-wide back buffer and a 400-wide slogan give x
            // = 640 - 200 = 440. The slogan's top edge sits at mid-height, and the loading label
            // 200 pixels lower.
            Vector2 sloganPosition = new Vector2(backBufferWidth / 2 - mFont.MeasureString(sloganText).X / 2, backBufferHeight / 2);
            Vector2 loadingPosition= new Vector2(backBufferWidth / 2 - mFont.MeasureString(loadingText).X / 2, backBufferHeight / 2 + 200);

            mSpriteBatch.Begin();            
            mSpriteBatch.Draw(splashTexture, r, Color.White);
            mSpriteBatch.DrawString(mFont, sloganText, sloganPosition, new Color(255, 255, 255, 255));
            mSpriteBatch.DrawString(mFont, loadingText, loadingPosition, new Color(255, 255, 255, 255));
            // Drawn last inside the batch, so the fading logo covers the background and both texts
            // as its alpha rises.
            mSpriteBatch.Draw(dorsanexLogoTexture, r, new Color(255, 255, 255, (byte)MathHelper.Clamp(alphaValue, 0, 255)));
            mSpriteBatch.End();

            // Entities draw after the splash batch has ended, in list order, before GfxMan is
            // flushed.
            foreach (Entity entity in mEntityList)
            {
                entity.Draw(mGfxMan);
            }

            mGfxMan.FlushBatchDrawing();
        }

        public GfxMan GfxMan
        {
            set { mGfxMan = value; }
            get { return mGfxMan; }
        }

        public void PauseWorld(bool pause)
        {
            mPause = pause;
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
