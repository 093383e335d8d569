/*
 * Shows a how-to-play menu entity: its first entry returns to the pause or main menu, and the
 * other entries are the wrapped instruction text. mBuildTime runs from 0 to 1 during Intro and
 * from 1 to 0 during Outro at 1.5 per second, and drives both the fade and the slide-in of each
 * line. Any transition other than None moves Idle to Outro. The end of Outro marks the entity for
 * deletion and sets the game state to GameInit, or to Paused with a Pause entity ensured when the
 * menu was opened from pause. Update also shifts a buffer of random values every tenth of a
 * second.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using HotPotato;

namespace HotPotato
{
    class Options : Menu
    {
        private List<string> mMenuList;
        private int mSelection;

        /// <summary>
        /// mBuildTime is the 0..1 build progress; at 1.5 per second a full intro or outro takes
        /// about 0.67 s.
        /// </summary>
        private float mBuildTime, mBuildTimeSpeed;
        State mState;
        public Transition mTransition;

        /// <summary>
        /// Slide endpoints.
        /// </summary>
        const float sDestY = 150f, sDestX = 428 , sSrcY = 150f, sSrcX = 828;
        const float sTitleDestX = 428, sTitleDestY = 210, sTitleSrcX = 428, sTitleSrcY = 210;

        private float mCodeTimer;
        private float[] mCodeLines;

        enum State
        {
            Intro,
            Idle,
            Outro
        };

        public enum Transition
        {
            None,
            Game,
            Leaderboard,
            UnlockGame,
            Exit,
        };

        private bool mFromPause;

        public Options(World world, bool fromPause) : base(world)
        {
            mTransition = Transition.None;
            mBuildTimeSpeed = 1.5f;
            mState = State.Intro;
            mMenuList = new List<string>();

            if (fromPause)
            {
                mMenuList.Add("Return To Pause");
            }
            else
            {
                mMenuList.Add("Return To MainMenu");
            }

            // The wrapped lines are appended after the return entry, so they start at index 1.
            SetHowToPlayText("When the music starts, pass the controller(a.k.a. the potato) from person to person. Keep passing until the potato vibrates!");
            mSelection = 0;
            mFromPause = fromPause;
            MediaPlayer.IsVisualizationEnabled = true;

            mCodeTimer = 0f;
            mCodeLines = new float[12];
            for (int c = 0; c < mCodeLines.Length - 1; c++)
            {
                mCodeLines[c] = 0f;
            }
        }

        private void SetHowToPlayText(string text)
        {
            string[] split = text.Split(' ');
            int maxChars = 40;
            string builder = "";
            foreach (string s in split)
            {
                // Greedy wrap: a word joins the line while the line, trailing spaces included,
                // plus the word stays under 40 characters. Example: a 35-character line and the
                // 6-character word potato total 41, so the line is stored and potato starts the
                // next one.
                if (builder.Length + s.Length < maxChars)
                {
                    builder+= s + " ";
                    continue;
                }
                mMenuList.Add(builder);
                builder = "";
                builder += s + " ";
            }
            mMenuList.Add(builder);
        }

        public override void Update(float elapsedTime)
        {
            // Intro raises mBuildTime while it is below 1, then clamps it to exactly 1 on the next
            // update, which is when Idle begins; Draw tests for exactly 1 before pulsing the
            // selection.
            if (mState == State.Intro && mBuildTime < 1.0f)
            {
                mBuildTime += mBuildTimeSpeed * elapsedTime;
            }
            else if(mState == State.Intro)
            {
                mBuildTime = 1.0f;
                mState = State.Idle;
            }

            if (mState == State.Idle && mTransition != Transition.None)
            {
                mState = State.Outro;
            }


            if (mState == State.Outro && mBuildTime > 0.0f)
            {
                mBuildTime -= mBuildTimeSpeed * elapsedTime;
            }
            else if(mState == State.Outro)
            {
                mBuildTime = 0.0f;
                mMarkForDelete = true;
                MediaPlayer.IsVisualizationEnabled = false;

                if (mFromPause==false)
                {
                    mWorld.GameLogic.SetGameState(GameLogic.GameState.GameInit);
                }
                else
                {
                    // A Pause entity is added only when the world reports a count of 0, so
                    // returning does not add a second one.
                    if (mWorld.GetEntityCount(new Pause(mWorld)) == 0)
                    {
                        Pause pause = new Pause(mWorld);
                        mWorld.AddEntity(pause);
                    }

                    mWorld.GameLogic.SetGameState(GameLogic.GameState.Paused);
                }
            }

            // Every 0.1 s the values shift one slot toward index 0 and a new random value fills
            // the last slot.
            mCodeTimer += elapsedTime;
            if (mCodeTimer > .1f)
            {
                mCodeTimer = 0f;
                for (int c = 0; c < mCodeLines.Length - 1; c++)
                {
                    mCodeLines[c] = mCodeLines[c + 1];
                }

                // Reseeds the shared GameSys generator from the clock's millisecond, 0 to 999,
                // before taking the new value.
                GameSys.Instance.SeedRandom(DateTime.Now.Millisecond);
                mCodeLines[mCodeLines.Length - 1] = GameSys.Instance.GetRandomF();
            }
        }

        public override void Draw(GfxMan gfxMan)
        {
            float Y = 0;
            float Yoffset = 40;
            Color textColor = World.GetLineColor();
            // Only the alpha is used: the float constructor turns mBuildTime into an alpha byte,
            // which the text colour copies so the text fades with the build.
            Color blackBackgroundColor = new Color(0, 0, 0, mBuildTime);

            textColor.A = blackBackgroundColor.A;
            float scale = 0.2f;

            if (mFromPause)
            {
                // The white quad reaches past the projected area of -42.6..894.6 by -24..504, so
                // it covers the whole view, at up to half opacity when the build is complete.
                gfxMan.DrawQuad(new Vector2(-50, -50), new Vector2(900, 550), new Color(Color.White.ToVector3(), mBuildTime / 2));
            }

            gfxMan.DrawText("How To Play", new Vector2(425f, 100f), textColor, .3f,1.2f, true);
            for (int a = 0; a < mMenuList.Count; ++a)
            {
                float vScale = scale;

                if (a == mSelection)
                {
                    vScale = scale + (mBuildTime == 1f ? mWorld.GetTextOscValue(.03f) : 0f);
                }

                // Rows sit 40 apart from y 150. Even rows slide in from x 828 and odd rows from x
                // 28, all reaching 428 at mBuildTime 1; unselected rows are drawn 200 to the left
                // and left-aligned, while the selected row is centred.
                Vector2 pos = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);
                if (a % 2 == 1)
                {
                    float offs = 400;
                    float srcX = sDestX - offs;
                    pos = Vector2.Lerp(new Vector2(srcX, sDestY), new Vector2(sDestX, sDestY), mBuildTime);
                }

                if (mSelection == a)
                {
                    gfxMan.DrawText(mMenuList[a], new Vector2(pos.X, Y+pos.Y), textColor, vScale,1.2f, true);
                }
                else
                {
                    Color gray = new Color(.3f, .3f, .3f);
                    gray.A = textColor.A;
                    gfxMan.DrawText(mMenuList[a], new Vector2(pos.X-200f, Y+pos.Y), gray, vScale,1.2f, false);
                }
                Y += Yoffset;
            }
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        /// <summary>
        /// GetEntityType returns the same string, so the type name is available with or without an
        /// instance.
        /// </summary>
        public static string _GetEntityType()
        {
            return "OptionsMenu";
        }
        
        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        /// <summary>
        /// Selection 1 changes the music level and 2 the sound level by adj, clamped to 0..100, and
        /// the result says whether the level changed. Example: music 95 plus 10 clamps to 100 and
        /// returns true, while at 100 it returns false. UpdateSoundLevels runs in every case.
        /// </summary>
        private bool AdjVolume(int selection, int adj)
        {
            float oldLevel = 0f;
            bool adjVolume = false;

            switch (selection)
            {
                case 1:
                    oldLevel = mWorld.MusicLevel;
                    mWorld.MusicLevel = mWorld.MusicLevel + adj;
                    mWorld.MusicLevel = Math.Max(Math.Min(mWorld.MusicLevel, 100), 0);
                    adjVolume = (mWorld.MusicLevel != oldLevel);
                    break;
                case 2:
                    oldLevel = mWorld.SoundLevel;
                    mWorld.SoundLevel = mWorld.SoundLevel + adj;
                    mWorld.SoundLevel = Math.Max(Math.Min(mWorld.SoundLevel, 100), 0);
                    adjVolume = (mWorld.SoundLevel != oldLevel);
                    break;
            }

            mWorld.UpdateSoundLevels();
            return adjVolume;
        }

        public override bool IsExempt()
        {
            return true;
        }

        protected override void OnButton(PlayerIndex playerIndex, Menu.Button button)
        {
            // Only in Idle: B always exits, and A exits only on the return entry at index 0;
            // LockControls is then called for the outro.
            if (mState == State.Idle && (button == Button.ButtonB || (button == Button.ButtonA && mSelection == 0)))
            {
                mWorld.PlaySound(World.Sound.Chime);
                mTransition = Transition.Exit;
                LockControls();
            }
        }

        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle)
            {
                // Up and Down only play the select sound, and only when the selection is not
                // already on the first or last entry; Left and Right adjust volume for any entry
                // past the first.
                switch (dir)
                {
                    case Dir.Up:
                        if (mSelection > 0)
                        {
                            mWorld.PlaySound(World.Sound.Select);
                        }
                        break;
                    case Dir.Down:
                        if (mSelection < mMenuList.Count - 1)
                        {
                            mWorld.PlaySound(World.Sound.Select);
                        }
                        break;
                    case Dir.Left:
                        if (mSelection > 0 && mSelection < mMenuList.Count)
                        {
                            AdjVolume(mSelection, -10);
                        }
                        break;
                    case Dir.Right:
                        if (mSelection > 0 && mSelection < mMenuList.Count)
                        {
                            AdjVolume(mSelection, 10);
                        }
                        break;
                }
            }
        }
    }
}
