/*
 * Checks the running game through the shared fixture: the first drawn frame and music, the
 * perspective's aspect ratio, how takes, layers and skinning data resolve from content, and how
 * MultiAnimationPlayer starts, loops, stops and poses takes. It also covers how sound effects
 * play, are skipped or muted, and how music is interrupted, resumed, stopped and stepped in
 * volume. Work touching the game, its content or audio goes through fixture.Run so it happens on
 * the game's thread. Tests that change shared state restore it in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using BrariTro.Util;
using ExternalClasses.Animations;
using ExternalClasses.Sounds;
using Xunit;

namespace BrariTro.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void GameDrawsTheIdleCharacterAndPlaysMusic()
        {
            BrariTroGame game = fixture.Game;
            // LoadContent starts Idle, and with no direction held Update does not replace it.
            Assert.True(fixture.Run(() => game.Player.IsTakeRunning(MultiAnimationPlayer.Idle)));
            // The media state can lag the Play call, so it is polled for up to 5 seconds.
            Assert.True(fixture.WaitFor(() => MediaPlayer.State == MediaState.Playing, 5));
            Color[] frame = fixture.Frame;
            Assert.Equal(1000 * 600, frame.Length);
            // Index 0 is the top-left pixel, which the character does not cover, so it keeps the
            // clear colour.
            Assert.Equal(Color.CornflowerBlue, frame[0]);
            // Row 300, column 500 is the centre of the 1000 by 600 frame, where the character is
            // drawn.
            Assert.NotEqual(Color.CornflowerBlue, frame[300 * 1000 + 500]);
        }

        [Fact]
        public void DefaultPerspectiveFollowsTheBackBuffer()
        {
            GraphicsDeviceManager graphics = fixture.Game.graphics;
            // 1000 / 600 is about 1.6667, compared to 4 decimal places.
            Assert.Equal(1000f / 600f, Perspective.Default(graphics).AspectRatio, 4);
            // Only the preferred width changes, so Default is expected to follow it alone: 600 /
            // 600 gives 1.
            fixture.Run(() => graphics.PreferredBackBufferWidth = 600);
            try
            {
                Assert.Equal(1f, Perspective.Default(graphics).AspectRatio, 4);
            }
            finally
            {
                // Restored so later tests see the 1000 by 600 size again.
                fixture.Run(() => graphics.PreferredBackBufferWidth = 1000);
            }
        }
    }

    [Collection("Game")]
    public class AnimationTests
    {
        /// <summary>
        /// After a quarter second the tests below expect Walk's progress to be 0.25, so they take
        /// its clip to last one second.
        /// </summary>
        private static readonly TimeSpan Quarter = TimeSpan.FromSeconds(0.25);
        private readonly GameFixture fixture;
        private readonly Animations animations;

        public AnimationTests(GameFixture fixture)
        {
            this.fixture = fixture;
            animations = fixture.Game.Animations;
        }

        /// <summary>
        /// The game's content, with takes and a bone that name what does not exist. The model comes
        /// from the game's own content: a second copy's effects would share, and free, its shaders.
        /// </summary>
        private class EditedContent : ContentManager
        {
            private readonly ContentManager content;

            /// <summary>
            /// Same services and root, so it finds the same files, but its own cache, so the edits
            /// do not reach the game's loaded takes and layers.
            /// </summary>
            public EditedContent(ContentManager content) : base(content.ServiceProvider, content.RootDirectory)
            {
                this.content = content;
            }

            public override T Load<T>(string assetName)
            {
                if (typeof(T) == typeof(Microsoft.Xna.Framework.Graphics.Model))
                    return content.Load<T>(assetName);
                T asset = base.Load<T>(assetName);
                // One take names a clip that does not exist and one names a layer that does not
                // exist.
                if (asset is AnimationTakes takes)
                {
                    takes.Takes.Add(new AnimationTake { Name = "NoClip", Clip = "Missing", LayerName = "LowerBody" });
                    takes.Takes.Add(new AnimationTake { Name = "NoLayer", Clip = "Walk", LayerName = "Missing" });
                }
                if (asset is AnimationLayers layers)
                    layers.Layers[0].ActiveBones.Add("Missing");
                return asset;
            }
        }

        [Fact]
        public void TakesAndLayersResolveFromContent()
        {
            // Layers keep the order they are listed in content: LowerBody is index 0 and UpperBody
            // index 1.
            Assert.Equal(new[] { "LowerBody", "UpperBody" }, animations.Layers.Layers.Select(l => l.Name));
            foreach (string name in new[] { "Idle", "Walk", "Run" })
            {
                AnimationTake take = animations.GetTake(name);
                Assert.Equal(0, take.LayerIndex);
                // Assert.Same checks that the take holds the clip object from the skinning data
                // itself, not an equal one.
                Assert.Same(animations.skinningData.AnimationClips[name], take.ClipData);
            }
            Assert.Equal(1, animations.GetTake("Wave").LayerIndex);
            // UpperBody's bone names resolve to indices in the order they are listed.
            Assert.Equal(new[] { "Spine", "LeftArm", "RightArm" }.Select(b => animations.skinningData.BoneIndices[b]),
                animations.Layers.Layers[1].ActiveBoneIndexes);
            Assert.Null(animations.GetTake("Unknown"));
        }

        [Fact]
        public void TakesWithoutClipOrLayerAndUnknownBonesAreLeftOut()
        {
            // Built through Run so content loads on the game's thread. Disposing the edited
            // manager unloads only what it loaded itself; the model stays in the game's cache.
            Animations edited = fixture.Run(() =>
            {
                using (EditedContent content = new EditedContent(fixture.Game.Content))
                    return new Animations(content);
            });
            // Both added takes are marked invalid, and GetTake then finds neither.
            Assert.Equal(new[] { false, false }, edited.Takes.Takes.Where(t => t.Name.StartsWith("No")).Select(t => t.Valid));
            Assert.Null(edited.GetTake("NoClip"));
            Assert.Null(edited.GetTake("NoLayer"));
            Assert.NotNull(edited.GetTake("Walk"));
            // The unknown bone is dropped, so layer 0's indices match the unedited ones.
            Assert.Equal(animations.Layers.Layers[0].ActiveBoneIndexes, edited.Layers.Layers[0].ActiveBoneIndexes);
        }

        [Fact]
        public void SkeletonParentsComeBeforeChildren()
        {
            SkinningData skinning = animations.skinningData;
            // The root sits at index 0 and has no parent.
            Assert.Equal(-1, skinning.SkeletonHierarchy[0]);
            for (int bone = 1; bone < skinning.SkeletonHierarchy.Count; bone++)
                Assert.InRange(skinning.SkeletonHierarchy[bone], 0, bone - 1);
            foreach (AnimationClip clip in skinning.AnimationClips.Values)
                Assert.Equal(clip.Keyframes.OrderBy(k => k.Time), clip.Keyframes);
        }

        [Fact]
        public void StartedTakeRunsAndLoops()
        {
            MultiAnimationPlayer player = new MultiAnimationPlayer(animations);
            player.StartTake(MultiAnimationPlayer.Walk);
            Assert.True(player.IsTakeRunning(MultiAnimationPlayer.Walk));
            player.Update(Quarter, true, Matrix.Identity);
            Assert.Equal(0.25f, player.GetTakeProgress(MultiAnimationPlayer.Walk), 3);
            // One more second is a full loop: 1.25 seconds wraps to 0.25 and the take keeps
            // running.
            player.Update(TimeSpan.FromSeconds(1), true, Matrix.Identity);
            Assert.True(player.IsTakeRunning(MultiAnimationPlayer.Walk));
            Assert.Equal(0.25f, player.GetTakeProgress(MultiAnimationPlayer.Walk), 3);

            // A looping pose, a clip of no length, keeps running.
            player.ThisCharactersAnimations[0].Reset(new AnimationClip(TimeSpan.Zero, new List<Keyframe>()), false);
            // Run on a task with a 2 second limit, so an Update that never returns fails the test
            // instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => player.Update(Quarter, true, Matrix.Identity)).Wait(2000));
            Assert.True(player.IsTakeRunning(MultiAnimationPlayer.Walk));
        }

        [Fact]
        public void RunOnceTakeStopsAtItsEnd()
        {
            MultiAnimationPlayer player = new MultiAnimationPlayer(animations);
            player.StartTake(MultiAnimationPlayer.Walk, true);
            // 1.5 seconds passes the one-second end, so the run-once take stops with its progress
            // held at 1.
            player.Update(TimeSpan.FromSeconds(1.5), true, Matrix.Identity);
            Assert.False(player.IsTakeRunning(MultiAnimationPlayer.Walk));
            Assert.Equal(1f, player.GetTakeProgress(MultiAnimationPlayer.Walk));

            // In absolute time neither progress nor the run-once end is computed.
            player.StartTake(MultiAnimationPlayer.Walk, true);
            player.Update(TimeSpan.FromSeconds(5), false, Matrix.Identity);
            Assert.True(player.IsTakeRunning(MultiAnimationPlayer.Walk));
            Assert.Equal(0f, player.GetTakeProgress(MultiAnimationPlayer.Walk));
        }

        [Fact]
        public void StoppingTakesStopsTheirLayers()
        {
            MultiAnimationPlayer player = new MultiAnimationPlayer(animations);
            player.StartTake(MultiAnimationPlayer.Walk);
            player.StartTake("Wave");
            // Idle and Walk are both on layer 0, so stopping Idle stops Walk; Wave on layer 1
            // keeps running.
            player.StopTake(MultiAnimationPlayer.Idle);
            Assert.False(player.IsTakeRunning(MultiAnimationPlayer.Walk));
            Assert.True(player.IsTakeRunning("Wave"));
            player.StopAllTakes();
            Assert.False(player.IsTakeRunning("Wave"));

            // An unknown take starts nothing, and its progress reads 0.
            player.StartTake("Unknown");
            Assert.False(player.IsTakeRunning("Unknown"));
            Assert.Equal(0f, player.GetTakeProgress("Unknown"));
        }

        [Fact]
        public void TakeMovesOnlyItsLayersBones()
        {
            Dictionary<string, int> bones = animations.skinningData.BoneIndices;
            List<Matrix> bindPose = animations.skinningData.BindPose;
            MultiAnimationPlayer player = new MultiAnimationPlayer(animations);
            player.StartTake(MultiAnimationPlayer.Walk);
            player.Update(Quarter, true, Matrix.Identity);
            // The last assert reads this same array after another Update without calling
            // GetBoneTransforms again.
            Matrix[] pose = player.GetBoneTransforms();
            // Walk runs on LowerBody, so it moves LeftLeg and leaves RightArm at its bind
            // transform.
            Assert.NotEqual(bindPose[bones["LeftLeg"]], pose[bones["LeftLeg"]]);
            Assert.Equal(bindPose[bones["RightArm"]], pose[bones["RightArm"]]);

            // Wave runs on UpperBody, whose listed bones include RightArm.
            player.StartTake("Wave");
            player.Update(Quarter, true, Matrix.Identity);
            Assert.NotEqual(bindPose[bones["RightArm"]], pose[bones["RightArm"]]);
        }

        [Fact]
        public void SkinTransformsUndoTheBindPose()
        {
            MultiAnimationPlayer player = new MultiAnimationPlayer(animations);
            Matrix root = Matrix.CreateTranslation(1, 2, 3);
            // With no take running and no time passed, every bone is at bind pose, so the inverse
            // bind pose cancels it and each skin matrix is the root translation alone.
            player.Update(TimeSpan.Zero, true, root);
            foreach (Matrix skin in player.GetSkinTransforms())
                AssertNear(root, skin);

            player.StartTake(MultiAnimationPlayer.Walk);
            player.Update(Quarter, true, root);
            int leg = animations.skinningData.BoneIndices["LeftLeg"];
            // Skin = InverseBindPose × world; in XNA's row-vector order the left matrix is applied
            // first.
            AssertNear(animations.skinningData.InverseBindPose[leg] * player.GetWorldTransforms()[leg], player.GetSkinTransforms()[leg]);
            Vector3 foot = Vector3.Transform(new Vector3(-0.15f, -1, 0), player.GetSkinTransforms()[leg]);
            // The root puts z at 3, so a leg that swings moves this point more than 0.1 off that
            // plane.
            Assert.True(foot.Z > 3.1f || foot.Z < 2.9f, "the walking leg swings out of its plane");
        }

        private static void AssertNear(Matrix expected, Matrix actual)
        {
            // Compares all 16 elements by index to 3 decimal places, since the matrix products
            // carry rounding.
            for (int i = 0; i < 16; i++)
                Assert.Equal(expected[i], actual[i], 3);
        }
    }

    [Collection("Game")]
    public class SoundTests
    {
        private readonly GameFixture fixture;

        public SoundTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private static int PlayingInstances()
        {
            // Reads MonoGame's internal list of playing instances by reflection, so the type and
            // field names must match the MonoGame in use.
            Type pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            return ((System.Collections.IList)pool.GetField("_playingInstances", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Count;
        }

        /// <summary> How many more instances play after play runs on the game's thread. </summary>
        private int NewlyPlaying(Action play)
        {
            // Counting and playing happen in one queued action, so the before and after counts
            // bracket only this play on the game's thread.
            return fixture.Run(() =>
            {
                int before = PlayingInstances();
                play();
                return PlayingInstances() - before;
            });
        }

        [Fact]
        public void CollectionHoldsTheListedSounds()
        {
            SoundEffectsCollection collection = fixture.Run(() => new SoundEffectsCollection(fixture.Game.Content));
            // Dictionary order is not defined, so the keys are sorted before comparing.
            Assert.Equal(new[] { "Attack", "Block" }, collection.Effects.Keys.OrderBy(k => k));
            Assert.All(collection.Effects.Values, e => Assert.True(e.Duration > TimeSpan.Zero));
        }

        [Fact]
        public void PlaysKnownSoundsSkipsUnknownAndMutes()
        {
            SoundEffectsPlayer player = fixture.Game.SoundEffects;
            StringWriter log = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured to check the error message and restored in the finally
            // block.
            Console.SetOut(log);
            try
            {
                Assert.Equal(1, NewlyPlaying(() => player.PlaySoundEffect("Attack", new Vector2(1, 0))));
                // An unknown name plays nothing and writes the error line.
                Assert.Equal(0, NewlyPlaying(() => player.PlaySoundEffect("Unknown", Vector2.Zero)));
                Assert.Contains("ERROR: SoundEffect Unknown does not exist!!!", log.ToString());

                // Cleared so the muted check sees only new output.
                log.GetStringBuilder().Clear();
                player.Muted = true;
                Assert.Equal(0, NewlyPlaying(() =>
                {
                    player.PlaySoundEffect("Block", Vector2.Zero);
                    player.PlaySoundEffect("Unknown", Vector2.Zero);
                }));
                // While muted, even the unknown-name message is not written.
                Assert.Equal("", log.ToString());
            }
            finally
            {
                player.Muted = false;
                Console.SetOut(console);
            }
        }
    }

    [Collection("Game")]
    public class MusicTests
    {
        private readonly GameFixture fixture;

        public MusicTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void PlaysInterruptsResumesAndStops()
        {
            ContentManager content = fixture.Game.Content;
            fixture.Run(() => MusicPlayer.Play(content, @"Music\Theme", true));
            Song theme = MusicPlayer.ActualSong;
            Assert.NotNull(theme);
            Assert.True(fixture.WaitFor(() => MediaPlayer.State == MediaState.Playing && MediaPlayer.Queue.ActiveSong == theme, 5));

            // A second manager loads its own Song for the same file, so the interrupting song can
            // be told apart from the theme by reference.
            ContentManager otherContent = new ContentManager(fixture.Game.Services, content.RootDirectory);
            Song other = fixture.Run(() => otherContent.Load<Song>(@"Music\Theme"));
            fixture.Run(() => MusicPlayer.InterruptWithThisSong(other));
            // The interrupting song plays once, with repeat off.
            Assert.True(fixture.Run(() => MediaPlayer.Queue.ActiveSong == other && !MediaPlayer.IsRepeating));
            // The song ends on MonoGame's streaming thread, which resumes the first one.
            Assert.True(fixture.WaitFor(() => MediaPlayer.Queue.ActiveSong == theme && MediaPlayer.State == MediaState.Playing && !MusicPlayer.Interrupted, 10));
            // Repeat is back on once the theme resumes.
            Assert.True(MediaPlayer.IsRepeating);

            fixture.Run(() => MusicPlayer.Stop());
            Assert.True(fixture.WaitFor(() => MediaPlayer.State != MediaState.Playing, 5));
            // A missing asset leaves the music stopped, and nothing is thrown back through Run.
            fixture.Run(() => MusicPlayer.Play(content, @"Music\Missing", true));
            Assert.NotEqual(MediaState.Playing, MediaPlayer.State);
            // No library on this host: library play starts nothing and says nothing.
            fixture.Run(MusicPlayer.PlayLibrary);
            Assert.True(MusicPlayer.UseMediaLibrary);
            Assert.NotEqual(MediaState.Playing, MediaPlayer.State);
            // Restores the theme for other tests, then unloads the second manager's song.
            fixture.Run(() => MusicPlayer.Play(content, @"Music\Theme", true));
            fixture.Run(otherContent.Unload);
        }

        [Fact]
        public void VolumeStepsWithinBounds()
        {
            float volume = MediaPlayer.Volume;
            try
            {
                // Steps are 0.05, and a step that would leave the range 0 to 1 is skipped rather
                // than clamped. 0.03 up gives 0.08; two steps down give 0.03, then -0.02 is
                // skipped; 0.96 up would give 1.01, so it stays 0.96.
                MediaPlayer.Volume = 0.03f;
                MusicPlayer.VolumeUp();
                Assert.Equal(0.08f, MediaPlayer.Volume, 4);
                MusicPlayer.VolumeDown();
                MusicPlayer.VolumeDown();
                Assert.Equal(0.03f, MediaPlayer.Volume, 4);
                MediaPlayer.Volume = 0.96f;
                MusicPlayer.VolumeUp();
                Assert.Equal(0.96f, MediaPlayer.Volume, 4);
            }
            finally
            {
                // Restores the volume the other tests started with.
                MediaPlayer.Volume = volume;
            }
        }
    }
}
