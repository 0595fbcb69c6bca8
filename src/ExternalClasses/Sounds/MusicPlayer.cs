/*
 * Static wrapper over MediaPlayer. It plays either one content song, optionally repeating, or
 * random songs from the device media library, and it can interrupt the current song with another.
 * State is kept in static fields shared with the MediaStateChanged handler. When playback stops,
 * the handler replays ActualSong after an interruption, or starts another random library song in
 * library mode. The static constructor hooks the event, sets volume to 0.03 and opens the library
 * on first use of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace ExternalClasses.Sounds
{
    static public class MusicPlayer
    {
        /// <summary>
        /// VolumeDown acts only above one step, so from 0.08 it goes to 0.03 and then stays there;
        /// it never reaches silence. VolumeUp acts only below 0.95.
        /// </summary>
        private const float VolumeDeltaStep = 0.05f;

        /// <summary>
        /// ActualSong is the song the handler resumes after an interruption ends.
        /// </summary>
        public static Song ActualSong = null;
        public static bool Repeating = false;
        public static bool Interrupted = false;
        public static bool UseMediaLibrary = false;
        private static MediaLibrary library;
        static Random rnd;

        static MusicPlayer()
        {
            MediaPlayer.MediaStateChanged += MediaPlayer_MediaStateChanged;
            MediaPlayer.Volume = 0.03f;

            library = new MediaLibrary();

            rnd = new Random((int) DateTime.Now.Ticks);
        }

        /// <summary>
        /// Load or play errors go to standard error and are swallowed. If loading throws,
        /// ActualSong and Repeating keep their earlier values.
        /// </summary>
        public static void Play(ContentManager content, string path, bool repeat)
        {
            try
            {
                UseMediaLibrary = false;

                MediaPlayer.IsRepeating = repeat;
                ActualSong = content.Load<Song>(path);

                if (ActualSong != null)
                    MediaPlayer.Play(ActualSong);

                Repeating = repeat;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.GetType().Name + " " + e.Message);
            }
        }

        /// <summary>
        /// Interrupted tells the handler to play ActualSong again when this song stops. Any
        /// exception is silently ignored.
        /// </summary>
        public static void InterruptWithThisSong(Song song)
        {
            try
            {
                MediaPlayer.Pause();
                MediaPlayer.IsRepeating = false;
                Interrupted = true;
                MediaPlayer.Play(song);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Library mode reuses the Repeating value left by the last Play.
        /// </summary>
        public static void PlayLibrary()
        {
            Stop();
            UseMediaLibrary = true;
            ContinueFromLibrary();
        }

        public static void VolumeUp()
        {
            if (MediaPlayer.Volume < 0.95f)
                MediaPlayer.Volume += VolumeDeltaStep;
        }

        public static void VolumeDown()
        {
            if (MediaPlayer.Volume > VolumeDeltaStep)
                MediaPlayer.Volume -= VolumeDeltaStep;
        }

        /// <summary>
        /// Clearing library mode first stops the handler from choosing another library song when
        /// this stop raises the event.
        /// </summary>
        public static void Stop()
        {
            UseMediaLibrary = false;
            MediaPlayer.IsRepeating = false;
            MediaPlayer.Stop();
            MediaPlayer.Pause();
        }

        private static void ContinueFromLibrary()
        {
            MediaPlayer.IsRepeating = Repeating;
            MediaPlayer.IsShuffled = true;
            try
            {
                PlayRandom();
                MediaPlayer.IsShuffled = true;
            }
            catch { }
        }

        /// <summary>
        /// Exceptions are swallowed when this runs through ContinueFromLibrary, but a direct caller
        /// receives them.
        /// </summary>
        public static void PlayRandom()
        {
            MediaPlayer.Play(library.Songs[rnd.Next(library.Songs.Count)]);
        }

        /// <summary>
        /// Only the Stopped state advances playback: back to ActualSong after an interruption
        /// outside library mode, or to a new random song in library mode. Interrupted is cleared
        /// either way.
        /// </summary>
        static void MediaPlayer_MediaStateChanged(object sender, EventArgs e)
        {
            if (MediaPlayer.State == MediaState.Stopped)
            {
                if (Interrupted && UseMediaLibrary == false)
                {
                    MediaPlayer.IsRepeating = Repeating;

                    if (ActualSong != null)
                        MediaPlayer.Play(ActualSong);
                }
                if (UseMediaLibrary)
                {
                    ContinueFromLibrary();
                }
                Interrupted = false;
            }
            //Defect fix song play until end
            if (UseMediaLibrary && MediaPlayer.State == MediaState.Paused && MediaPlayer.PlayPosition == TimeSpan.Zero)
            {
                ContinueFromLibrary();
            }
        }

        /// <summary>
        /// Both flags are cleared before stopping, so the Stopped event neither replays a song nor
        /// picks a library one.
        /// </summary>
        public static void Dispose()
        {
            Interrupted = false;
            UseMediaLibrary = false;
            MediaPlayer.Stop();
            library.Dispose();
        }
    }
}
