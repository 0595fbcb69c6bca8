using System;

namespace ExternalClasses.Animations
{
    public class ClipLayer
    {
        /// <summary> reference to AnimationLayer </summary>
        public AnimationLayer Layer;
        /// <summary> current clip running </summary>
        public AnimationClip Clip;         
        /// <summary> current real time of clip running </summary>
        public TimeSpan ClipTime;          
        /// <summary> currnet scaled time of clip running </summary>
        public TimeSpan Time;             
        
        /// <summary> index to nearest keyframe at this time </summary>
        public int Keyframe;            
        /// <summary> 0.00f - 1.00f run progress </summary>
        public float Progress;           
         /// <summary> animation is running </summary>
        public bool Running;            
        /// <summary> run the animation only once </summary>
        public bool RunOnce;


        /// <summary>
        /// Fields other than Layer keep their defaults until Reset is called, so Clip is null and
        /// Running is false.
        /// </summary>
        public ClipLayer(AnimationLayer al)
        {
            Layer = al;
        }

        /// <summary> reset to clip and time to beginnung </summary>
        public void Reset(AnimationClip clip, bool Once)
        {
            // Restarts from the first keyframe at zero time. Once sets whether the clip stops at
            // the end.
            this.Clip = clip;
            ClipTime = TimeSpan.Zero;
            Time = TimeSpan.Zero;
            Keyframe = 0;
            Progress = 0;
            Running = true;
            RunOnce = Once;
        }
    }
}
