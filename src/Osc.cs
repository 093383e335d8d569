/*
 * Produces a time-driven value: Update accumulates elapsed seconds, and GetValue reads either a
 * sine wave or a random value that changes at a fixed interval.
 */
using System;

namespace HotPotato
{
    class Osc 
    {
        public enum Type
        {
            Sine,
            Random,
        }

        Type mType;

        private float mTime;
        private float mRndValue;
        private float mHz;

        public Osc(Type type, float hz)
        {
            mType = type;
            mHz = hz;
        }


        public float GetValue()
        {
            if (mType == Type.Sine)
            {
                // Ranges from 0.5 to 1.5 with a period of 2 × mHz seconds; at mHz 0.1, time 0.05
                // gives sin(π/2)/2 + 1 = 1.5.
                return (float)(Math.Sin((mTime / mHz) * Math.PI) / 2.0f) + 1;
            }
            else if (mType == Type.Random)
            {
                // Takes a new value once time exceeds mHz and subtracts one interval per call;
                // until then it returns the last value, which is initially 0.
                if (mTime > mHz)
                {
                    mRndValue = GameSys.Instance.GetRandomF();
                    mTime -= mHz;
                }

                return mRndValue;
            }

            return 0;
        }

        public void Update(float elapsedTime)
        {
            mTime += elapsedTime;            
        }
    }
}
