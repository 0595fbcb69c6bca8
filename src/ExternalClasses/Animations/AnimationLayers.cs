/*
 * Content data for animation layers: each layer has a name and a list of bone names read from XML.
 * ActiveBoneIndexes is skipped by the serializer and filled at run time by resolving those names.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace ExternalClasses.Animations
{
    public class AnimationLayers
    {
        [ContentSerializerAttribute(FlattenContent = true, CollectionItemName = "Layer")]
        public List<AnimationLayer> Layers;

        public AnimationLayers()
        {
        }
    }

    public class AnimationLayer
    {
        public string Name;
        [ContentSerializerIgnoreAttribute]
        public List<int> ActiveBoneIndexes;
        /// <summary>
        /// FlattenContent writes each bone as a Bone element directly inside the layer, with no
        /// wrapping list element.
        /// </summary>
        [ContentSerializerAttribute(FlattenContent = true, CollectionItemName = "Bone")]
        public List<string> ActiveBones;
    }
}
