// Stand-in for the XNA Framework 3.0's media player: it prints "music: <asset>", "music: paused"
// and "music: resumed". Songs never end on their own.
using System;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public class Song
    {
        Song(string assetName, string file)
        {
            Name = assetName;
        }

        public string Name { get; private set; }
    }

    public static class MediaPlayer
    {
        public static event EventHandler MediaStateChanged;

        public static MediaState State { get; private set; }
        public static float Volume { get; set; }
        public static bool IsVisualizationEnabled { get; set; }

        public static void Play(Song song)
        {
            Console.WriteLine("music: " + song.Name);
            SetState(MediaState.Playing);
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
            {
                Console.WriteLine("music: paused");
                SetState(MediaState.Paused);
            }
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
            {
                Console.WriteLine("music: resumed");
                SetState(MediaState.Playing);
            }
        }

        static void SetState(MediaState state)
        {
            if (State != state)
            {
                State = state;
                if (MediaStateChanged != null)
                {
                    MediaStateChanged(null, EventArgs.Empty);
                }
            }
        }

        internal static void Reset()
        {
            // Every MediaStateChanged handler is dropped here; XNA's MediaPlayer keeps handlers
            // until code removes them.
            MediaStateChanged = null;
            State = MediaState.Stopped;
            Volume = 1.0f;
            IsVisualizationEnabled = false;
        }
    }
}
