/*
 * Loads the layer and take definitions and the character model's skinning data, then links them.
 * Each take is checked against the layers and the model's clips, and only takes with both are
 * stored by name in TakesDic. Each layer's bone names are then resolved to bone indices; unknown
 * names are reported to the console and dropped. GetTake is the lookup used by the player, and it
 * returns null for unknown or invalid takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ExternalClasses.Animations
{
    public class Animations
    {
        public SkinningData skinningData;

        public AnimationLayers Layers;
        public AnimationTakes Takes;
        public Dictionary<string, AnimationTake> TakesDic;

        public Animations(ContentManager Content)
        {
            TakesDic = new Dictionary<string, AnimationTake>();
            Layers = Content.Load<AnimationLayers>(@"Animations\Layers");
            Takes = Content.Load<AnimationTakes>(@"Animations\Takes");

            Model m = Content.Load<Model>(@"characters\default\character");
            // The as cast yields null if the model's Tag is not SkinningData, and the bone listing
            // below then throws NullReferenceException.
            skinningData = m.Tag as SkinningData;

            System.Console.WriteLine("Accesible bones:");
            foreach (var n in skinningData.BoneIndices.Keys)
            {
                System.Console.WriteLine(n);
            }

            int i;
            int j;

            // Check Takes cross-reference to Layers and Clips                                                     
            for (i = 0; i < Takes.Takes.Count; i++)
            {
                Takes.Takes[i].Valid = false; // at first set as invalid
                for (j = 0; j < Layers.Layers.Count; j++)
                {
                    // The clip test does not depend on j, so a missing clip leaves the take
                    // invalid whatever its layer. If several layers share the LayerName, the loop
                    // continues and the last match wins.
                    if (Layers.Layers[j].Name == Takes.Takes[i].LayerName && skinningData.AnimationClips.Keys.Contains(Takes.Takes[i].Clip))
                    {
                        Takes.Takes[i].Valid = true; // take has existing layer and clip - valid
                        Takes.Takes[i].LayerIndex = j; // pair index of layer for take
                        Takes.Takes[i].Layer = Layers.Layers[j]; // pair class of layer for take
                        Takes.Takes[i].ClipData = skinningData.AnimationClips[Takes.Takes[i].Clip]; // pair class with animation clip for take
                    }
                }
                if (Takes.Takes[i].Valid)
                {
                    // Dictionary.Add throws ArgumentException if two valid takes share a name.
                    TakesDic.Add(Takes.Takes[i].Name, Takes.Takes[i]);
                }
            }

            // check Bones in Layers if they exists                
            for (i = 0; i < Layers.Layers.Count; i++)
            {
                // Takes hold references to these same layer objects, so indices filled here are
                // seen through take.Layer even though the takes were linked first.
                Layers.Layers[i].ActiveBoneIndexes = new List<int>();
                foreach (string bone_name in Layers.Layers[i].ActiveBones)
                {
                    if (skinningData.BoneIndices.Keys.Contains(bone_name))
                    {
                        Layers.Layers[i].ActiveBoneIndexes.Add(skinningData.BoneIndices[bone_name]);
                    }
                    else
                    {
                        Console.WriteLine("ERROR: Bone of name: " + bone_name + " does not exists!");
                    }
                }
            }
        }

        /// <summary>
        /// Callers get null for names that are missing or were dropped as invalid, and must check
        /// for it.
        /// </summary>
        public AnimationTake GetTake(string name)
        {
            if (TakesDic.Keys.Contains(name))
            {
                return TakesDic[name];
            }
            else
            {
                Console.WriteLine("ERROR: Take of name: " + name + " does not exists!");
                return null;
            }
        }
    }
}
