/*
 * Content-loaded list of sound entries, each serialized as an unwrapped Sound element.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace ExternalClasses.Sounds
{
    public class SoundEffects
    {
        [ContentSerializerAttribute(FlattenContent = true, CollectionItemName = "Sound")]
        public List<Sound> Sounds;
    }
}
