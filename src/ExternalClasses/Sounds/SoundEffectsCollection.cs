/*
 * Loads the sound list from content, then each listed SoundEffect, and stores them by Name in
 * Effects for SoundEffectsPlayer to look up. A duplicate name makes Dictionary.Add throw during
 * construction, and a bad path makes its content load fail.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace ExternalClasses.Sounds
{
    public class SoundEffectsCollection
    {
        private SoundEffects soundEffects;
        public Dictionary<string, SoundEffect> Effects;

        public SoundEffectsCollection(ContentManager Content)
        {
            Effects = new Dictionary<string, SoundEffect>();

            soundEffects = Content.Load<SoundEffects>(@"SoundEffects\Soundeffects");

            for (int i = 0; i < soundEffects.Sounds.Count; i++)
            {
                Effects.Add(soundEffects.Sounds[i].Name, Content.Load<SoundEffect>(soundEffects.Sounds[i].Path));
            }
        }


    }
}
