/*
 * Content-loaded list of animation takes, each serialized as an unwrapped Take element.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace ExternalClasses.Animations
{
    public class AnimationTakes
    {
        [ContentSerializerAttribute(FlattenContent = true, CollectionItemName = "Take")]
        public List<AnimationTake> Takes;
    }
}
