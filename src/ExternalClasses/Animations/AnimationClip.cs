using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;

namespace ExternalClasses.Animations
{
    /// <summary> a clip contains keyframes for all bones </summary>
    public class AnimationClip                                  
    {
        /// <summary> constructor </summary>
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            // The keyframe list is stored as passed, not copied.
            this.Duration = duration;
            this.Keyframes = keyframes;
        }

        /// <summary> for XNBimporter only </summary>
        private AnimationClip()
        {
            
        }

        /// <summary> lenght of clip in seconds </summary>
        [ContentSerializer]
        public TimeSpan Duration { get; private set; }
        
        /// <summary> list of keyframes </summary>
        [ContentSerializer]
        public List<Keyframe> Keyframes { get; private set; }
    }
}
