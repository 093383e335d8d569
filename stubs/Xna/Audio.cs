// Stand-in for the XNA Framework 3.0's sound effects: playing one prints "sound: <asset>".
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        SoundEffect(string assetName, string file)
        {
            Name = assetName;
        }

        public string Name { get; private set; }

        public bool Play(float volume)
        {
            Console.WriteLine("sound: " + Name);
            return true;
        }
    }
}
