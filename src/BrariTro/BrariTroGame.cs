/*
 * Runs one animated, skinned character with music and pad-driven actions. LoadContent builds the
 * animations, a take player started on Idle, the sound effects and looping theme music. Each
 * Update compares the pad with the previous frame's state to switch between Walk and Idle and to
 * fire the Attack and Block sounds, then advances the player. Each Draw hands the player's skin
 * transforms, the camera view and the projection to every SkinnedEffect of the model. lastPadState
 * is the only state carried from frame to frame, and LoadContent must run before Update and Draw
 * because both use what it creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ExternalClasses.Animations;
using ExternalClasses.Controls;
using ExternalClasses.Sounds;
using Nuclex.Input;

using BrariTro.Util;

namespace BrariTro
{
    /// <summary>
    /// Draws the animated character, plays the music, and turns pad input into takes and sounds.
    /// </summary>
    public class BrariTroGame : Game
    {
        public GraphicsDeviceManager graphics;
        public Animations Animations;
        public MultiAnimationPlayer Player;
        public SoundEffectsPlayer SoundEffects;
        private Camera camera;
        private Perspective perspective;
        private Model character;
        private PCGamePadState lastPadState;

        public BrariTroGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1000;
            graphics.PreferredBackBufferHeight = 600;
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            // PCGamePad reads pads through this static field, so it is set before anything else,
            // ahead of the first Update.
            PCGamePad.input = new InputManager();
            Animations = new Animations(Content);
            character = Content.Load<Model>(@"characters\default\character");
            Player = new MultiAnimationPlayer(Animations);
            Player.StartTake(MultiAnimationPlayer.Idle);
            SoundEffects = new SoundEffectsPlayer(new SoundEffectsCollection(Content), Vector3.Zero);
            MusicPlayer.Play(Content, @"Music\Theme", true);
            camera = new Camera();
            perspective = Perspective.Default(graphics);
        }

        protected override void Update(GameTime gameTime)
        {
            PCGamePadState padState = PCGamePad.AnyPCGamePadGetState();

            // Takes on one layer share their running state, so the change itself starts the take.
            bool walking = padState.Up || padState.Down || padState.Left || padState.Right;
            if (walking != (lastPadState.Up || lastPadState.Down || lastPadState.Left || lastPadState.Right))
                Player.StartTake(walking ? MultiAnimationPlayer.Walk : MultiAnimationPlayer.Idle);

            // A sound fires only on the frame its button goes from released to pressed, not on
            // every frame it is held.
            if (padState.Attack && !lastPadState.Attack)
                SoundEffects.PlaySoundEffect("Attack", Vector2.Zero);
            if (padState.Block && !lastPadState.Block)
                SoundEffects.PlaySoundEffect("Block", Vector2.Zero);
            // Saved after every comparison, so the next frame compares against this frame's pad.
            lastPadState = padState;

            Player.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            foreach (ModelMesh mesh in character.Meshes)
            {
                // The cast assumes the model was built with SkinnedEffect, as the Skinned Model
                // processor sets up.
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    // Each effect gets the pose from the last Player.Update, so what is drawn lags
                    // input by no more than one Update.
                    effect.SetBoneTransforms(Player.GetSkinTransforms());
                    effect.View = camera.CameraLookAt();
                    effect.Projection = perspective.PerspectiveFiledOfView();
                }
                mesh.Draw();
            }
            base.Draw(gameTime);
        }

        protected override void UnloadContent()
        {
            MusicPlayer.Dispose();
        }
    }
}
