/*
 * Drives the game's gamepad input through VirtualGamePad devices and checks what the XBOXGamePad
 * and PCGamePad helpers report. Every pad change and every query goes through fixture.Run so it
 * happens on the game's thread. The Game collection makes these tests share one GameFixture and
 * keeps them from running in parallel against it. Each test attaches pads with Attach, which waits
 * until the PC pad count matches, and detaches them in a finally block so the next test starts
 * from zero pads. After separates each write from the read that checks it, so an assertion sees
 * input the game has already picked up.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using ExternalClasses.Animations;
using ExternalClasses.Controls;
using Nuclex.Input;
using VirtualGamePads;
using Xunit;

namespace BrariTro.Tests
{
    [Collection("Game")]
    public class PadTests
    {
        private readonly GameFixture fixture;

        public PadTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Creates the device on the game's thread, then fails the test if the PC pad count does
        /// not reach pads within WaitFor's limit of 5.
        /// </summary>
        private VirtualGamePad Attach(int pads)
        {
            VirtualGamePad pad = fixture.Run(() => new VirtualGamePad());
            Assert.True(fixture.WaitFor(() => PCGamePad.GetNumberOfPCGamePadsConnected() == pads, 5));
            return pad;
        }

        /// <summary>
        /// Mirror of Attach: disposes on the game's thread and waits for the count to drop to pads,
        /// so a leftover device cannot leak into the next test.
        /// </summary>
        private void Detach(VirtualGamePad pad, int pads)
        {
            fixture.Run(pad.Dispose);
            Assert.True(fixture.WaitFor(() => PCGamePad.GetNumberOfPCGamePadsConnected() == pads, 5));
        }

        /// <summary> Sets the pad on the game's thread, then reads the state from a later frame. </summary>
        private T After<T>(Action set, Func<T> read)
        {
            fixture.Run(set);
            // The empty round trip puts the read on a later call than the write; without it, read
            // could run before the game has polled the changed device.
            fixture.Run(() => true);
            return fixture.Run(read);
        }

        [Fact]
        public void XBOXPadsInSlotsOneToFour()
        {
            // With no pads attached there are no XBOX pads and nothing pressed, and the next XBOX
            // pad is still PlayerIndex.One.
            Assert.Equal(0, fixture.Run(XBOXGamePad.GetNumberOfXBOXGamePads));
            Assert.False(fixture.Run(XBOXGamePad.IsAnyButtonAtAnyGamePadPressed));
            Assert.Equal(PlayerIndex.One, fixture.Run(XBOXGamePad.GetNextXBOXGamepad));

            VirtualGamePad pad = Attach(1);
            try
            {
                // The single virtual device is also counted as one XBOX pad.
                Assert.Equal(1, fixture.Run(XBOXGamePad.GetNumberOfXBOXGamePads));
                // Button 4 alone is not reported as pressed but button 0 is; button 9 is checked
                // after 0 is released, so the last assertion does not rest on the earlier press.
                Assert.False(After(() => pad.SetButton(4, true), XBOXGamePad.IsAnyButtonAtAnyGamePadPressed));
                Assert.True(After(() => pad.SetButton(0, true), XBOXGamePad.IsAnyButtonAtAnyGamePadPressed));
                Assert.True(After(() => { pad.SetButton(0, false); pad.SetButton(9, true); }, () => XBOXGamePad.IsAnyButtonPressed(PlayerIndex.One)));
            }
            finally
            {
                Detach(pad, 0);
            }
        }

        [Fact]
        public void PCPadsInSlotsFiveToEight()
        {
            Assert.Empty(fixture.Run(PCGamePad.GetPCGamePadsInfos));
            VirtualGamePad first = Attach(1);
            VirtualGamePad second = Attach(2);
            try
            {
                PCGamePadsInfo[] infos = fixture.Run(PCGamePad.GetPCGamePadsInfos).ToArray();
                // Pads take slots Five and Six in the order they were attached.
                Assert.Equal(new[] { ExtendedPlayerIndex.Five, ExtendedPlayerIndex.Six }, infos.Select(i => i.index));
                Assert.Contains("Virtual", infos[0].Name);

                // With nothing pressed the first pad is next; holding button 11 on the second pad
                // makes Six the next one.
                Assert.Equal(ExtendedPlayerIndex.Five, fixture.Run(PCGamePad.GetNextPCGamepad));
                Assert.Equal(ExtendedPlayerIndex.Six, After(() => second.SetButton(11, true), PCGamePad.GetNextPCGamepad));
                // Button 12 is outside the range the any-button check reads, while the loop shows
                // that each of buttons 0 to 11 counts on Five, each released before the next.
                Assert.False(After(() => { second.SetButton(11, false); second.SetButton(12, true); }, PCGamePad.IsAnyButtonAtAnyGamePadPressed));
                for (int button = 0; button <= 11; button++)
                {
                    Assert.True(After(() => first.SetButton(button, true), () => PCGamePad.IsAnyButtonPressed(ExtendedPlayerIndex.Five)));
                    fixture.Run(() => first.SetButton(button, false));
                }
            }
            finally
            {
                // Detached in reverse order, so the count steps 2, 1, 0.
                Detach(second, 1);
                Detach(first, 0);
            }
        }

        [Fact]
        public void PCPadStateFromHatSticksAndButtons()
        {
            VirtualGamePad pad = Attach(1);
            try
            {
                Func<PCGamePadState> five = () => PCGamePad.GetState(ExtendedPlayerIndex.Five);
                Func<PCGamePadState, string> directions = s =>
                    (s.Up ? "U" : "") + (s.Down ? "D" : "") + (s.Left ? "L" : "") + (s.Right ? "R" : "");
                // Centred hat, then the eight directions clockwise from up.
                byte[] hats = { 0, VirtualGamePad.HatUp, VirtualGamePad.HatUp | VirtualGamePad.HatRight, VirtualGamePad.HatRight,
                    VirtualGamePad.HatDown | VirtualGamePad.HatRight, VirtualGamePad.HatDown, VirtualGamePad.HatDown | VirtualGamePad.HatLeft,
                    VirtualGamePad.HatLeft, VirtualGamePad.HatUp | VirtualGamePad.HatLeft };
                Assert.Equal(new[] { "", "U", "UR", "R", "DR", "D", "DL", "L", "UL" },
                    hats.Select(hat => directions(After(() => pad.SetHat(hat), five))));
                // Recentres the hat so it adds no direction to the stick checks below.
                fixture.Run(() => pad.SetHat(0));

                // Y axes point down in SDL; each stick counts past 0.5 either way.
                Assert.Equal(new[] { "L", "R", "U", "D", "L", "R", "U", "D", "" },
                    new[] { 0, 0, 1, 1, 2, 2, 3, 3, 0 }.Select((axis, i) => directions(After(() =>
                    {
                        pad.SetAxis(axis == 0 ? 2 : 0, 0);
                        // Even steps push to -30000 and odd steps to +30000, giving L, R on axis 0
                        // and U, D on axis 1, and the same on axes 2 and 3. Step 8 uses 10000,
                        // which is below half of 32767, so no direction is reported. The read
                        // lambda recentres the axis after reading, so each step starts neutral.
                        pad.SetAxis(axis, i == 8 ? (short)10000 : i % 2 == 0 ? (short)-30000 : (short)30000);
                    }, () => { PCGamePadState s = five(); pad.SetAxis(axis, 0); return s; }))));

                // Buttons 9 and 10 give Attack and Block without Reset; button 2 alone gives
                // Attack; buttons 3 and 8 give Block and Reset.
                PCGamePadState state = After(() => { pad.SetButton(9, true); pad.SetButton(10, true); }, five);
                Assert.True(state.Attack && state.Block && !state.Reset);
                state = After(() => { pad.SetButton(9, false); pad.SetButton(10, false); pad.SetButton(2, true); }, five);
                Assert.True(state.Attack && !state.Block);
                // The left hat stays set, so the any-pad read below still sees Left.
                state = After(() => { pad.SetButton(2, false); pad.SetButton(3, true); pad.SetButton(8, true); pad.SetHat(VirtualGamePad.HatLeft); }, five);
                Assert.True(state.Block && !state.Attack && state.Reset);

                // Reads across all pads with nothing changed since the last step: Left from the
                // hat and Block from button 3.
                PCGamePadState any = fixture.Run(PCGamePad.AnyPCGamePadGetState);
                Assert.True(any.Left && any.Block && !any.Attack && !any.Reset);
                Assert.True(any.IsButtonDown(PCGamePadButtons.Left) && !any.IsButtonDown(PCGamePadButtons.Right));
            }
            finally
            {
                Detach(pad, 0);
            }
        }

        [Fact]
        public void HeldDirectionWalksTheCharacter()
        {
            BrariTroGame game = fixture.Game;
            // Reads the clip on the character's first animation entry.
            Func<AnimationClip> lowerClip = () => game.Player.ThisCharactersAnimations[0].Clip;
            VirtualGamePad pad = Attach(1);
            try
            {
                fixture.Run(() => pad.SetHat(VirtualGamePad.HatRight));
                // Waits instead of asserting at once, because the clip only changes while the game
                // keeps updating.
                Assert.True(fixture.WaitFor(() => lowerClip() == game.Animations.GetTake(MultiAnimationPlayer.Walk).ClipData, 5));
                fixture.Run(() => pad.SetHat(0));
                Assert.True(fixture.WaitFor(() => lowerClip() == game.Animations.GetTake(MultiAnimationPlayer.Idle).ClipData, 5));
            }
            finally
            {
                Detach(pad, 0);
            }
        }
    }
}
