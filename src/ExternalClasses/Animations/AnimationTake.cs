using Microsoft.Xna.Framework.Content;

namespace ExternalClasses.Animations
{
    /// <summary> XML file element describing a valid AnimationTake element </summary>
    public class AnimationTake
    {
        /// <summary> name of this take </summary>
        public string Name;

        /// <summary> name of the clip used by this take </summary>
        public string Clip;

        /// <summary> layer index for this animation element [runtime] </summary>
        [ContentSerializerIgnore]
        public int LayerIndex;

        /// <summary> layer name for this animation element [xml file] </summary>
        [ContentSerializer(ElementName = "Layer")]
        public string LayerName;

        /// <summary> reference to AnimationClip [runtime] </summary>
        [ContentSerializerIgnore]
        public AnimationClip ClipData;

        /// <summary> reference to AnimationLayer [runtime] </summary>
        [ContentSerializerIgnore]
        public AnimationLayer Layer;

        /// <summary> is the element valid [runtime] </summary>
        [ContentSerializerIgnore]
        public bool Valid;

        /// <summary> Do nothing </summary>
        public AnimationTake() { }

    }
}
