/*
 * Plays named effects from a SoundEffectsCollection, positioned in 3D relative to a listener fixed
 * at construction. Each call creates a fresh instance and emitter on the z = 0 plane, so the same
 * sound can overlap itself. Muted returns before any lookup, and unknown names are reported to the
 * console and skipped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace ExternalClasses.Sounds
{
    public class SoundEffectsPlayer
    {
        private AudioListener audioListener;
        private SoundEffectsCollection SoundCollection;

        public bool Muted { get; set; }

        public SoundEffectsPlayer(SoundEffectsCollection collection, Vector3 position)
        {
            SoundCollection = collection;

            audioListener = new AudioListener();
            audioListener.Position = position;
        }

        public void PlaySoundEffect(string name, Vector2 position)
        {
            if (Muted)
                return;

            if (!SoundCollection.Effects.ContainsKey(name))
            {
                Console.WriteLine("ERROR: SoundEffect {0} does not exist!!!", name);
                return;
            }

            // The instance is not kept, so a playing effect cannot be stopped or changed
            // afterwards.
            SoundEffectInstance instance = SoundCollection.Effects[name].CreateInstance();
            AudioEmitter emitter = new AudioEmitter();
            // The 2D position becomes (x, y, 0), so a listener set off the z = 0 plane always
            // hears emitters at that distance.
            emitter.Position = new Vector3(position, 0.0f);

            instance.Apply3D(audioListener, emitter);
            instance.IsLooped = false;
            instance.Play();
        }


    }
}
