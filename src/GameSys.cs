/*
 * Lazily created single instance that holds two random generators. The Det methods draw from a
 * generator that is never reseeded. GetRandom and GetRandomF draw from one that SeedRandom can
 * replace with a seeded generator, so a sequence can be repeated.
 */
using System;


namespace HotPotato
{
    class GameSys
    {
        private static GameSys sGameSys = null;

        static Random mRandDet;
        static Random mRand;

        private GameSys()
        {
            mRandDet = new Random();
            mRand = new Random();
        }

        public int GetRandomDet(int min, int max)
        {
            return mRandDet.Next(min, max);
        }

        /// <summary>
        /// Scales NextDouble's [0, 1) onto [min, max), so min 2, max 6 and a draw of 0.25 give 3.
        /// </summary>
        public float GetRandomDetF(float min, float max)
        {
            return (float)(mRandDet.NextDouble() * (max - min)) + min;
        }

        public float GetRandomDetF()
        {
            return (float)mRandDet.NextDouble();
        }

        public void SeedRandom(int seed)
        {
            mRand = new Random(seed);
        }


        public int GetRandom(int min, int max)
        {
            return mRand.Next(min, max);
        }

        public float GetRandomF()
        {
            return (float)mRand.NextDouble();
        }
        
        public static GameSys Instance
        {
            get {
                if (sGameSys == null)
                {
                    sGameSys = new GameSys();
                }
                return sGameSys;
            }
        }
    }
}
