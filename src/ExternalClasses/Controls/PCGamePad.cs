/*
 * Turns the state of up to four PC gamepads, fixed at extended player indices Five through Eight,
 * into simple game actions. Every method goes through the static input manager, which must be
 * assigned before any call. GetState is the core: it merges one pad's shoulder buttons, numbered
 * extended buttons, point-of-view hat and both thumbsticks into a PCGamePadState of flags. The
 * AnyPCGamePad helpers and AnyPCGamePadGetState combine those flags across the four pads. The
 * remaining methods count the attached pads, list them, or detect any numbered button press.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Nuclex.Input;
using Nuclex.Input.Devices;

namespace ExternalClasses.Controls
{
    /// <summary>
    /// Named actions that PCGamePadState.IsButtonDown can look up. The numeric values are only enum
    /// ordinals; they are not the extended button numbers that GetState reads.
    /// </summary>
    public enum PCGamePadButtons
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        Attack = 4,
        Block = 5
    }

    /// <summary>
    /// Holds the flags for one pad or for all pads combined. Because it is a struct, a new instance
    /// starts with every flag false.
    /// </summary>
    public struct PCGamePadState
    {
        public bool Up;
        public bool Down;
        public bool Left;
        public bool Right;
        public bool Attack;
        public bool Block;
        /// <summary>
        /// Reset has no matching PCGamePadButtons member, so IsButtonDown never reports it; callers
        /// read the field directly.
        /// </summary>
        public bool Reset;

        public bool IsButtonDown(PCGamePadButtons button)
        {
            switch (button)
            {
                case PCGamePadButtons.Up:
                    return Up;
                case PCGamePadButtons.Down:
                    return Down;
                case PCGamePadButtons.Left:
                    return Left;
                case PCGamePadButtons.Right:
                    return Right;
                case PCGamePadButtons.Attack:
                    return Attack;
                case PCGamePadButtons.Block:
                    return Block;
            }
            // Reached for any value outside the six enum members, such as (PCGamePadButtons)7,
            // which reads as not pressed.
            return false;
        }
    }

    /// <summary>
    /// Pairs an extended player index with the device name that the input manager reports, as
    /// filled in by GetPCGamePadsInfos.
    /// </summary>
    public struct PCGamePadsInfo
    {
        public ExtendedPlayerIndex index;
        public string Name;
    }

/// <summary>
/// Every member is static and shares the one input manager, so instances of this class carry no
/// state.
/// </summary>
public class PCGamePad
{

    //
    // run only once, pass static InputManager input to class
    //
    public static InputManager input { get; set; }
    //
    // check if any player pressed a button, use to skip some screens or start gameplay
    //
    public static bool IsAnyButtonAtAnyGamePadPressed()
    {
        // Checks pads Five to Eight in order and stops at the first one with a numbered button
        // down. Only buttons 0 to 11 are seen here, not the hat or the sticks.
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Five) == true)
            return true;
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Six) == true)
            return true;
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Seven) == true)
            return true;
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Eight) == true)
            return true;
        return false;
    }

    //
    // returns a count of attached PCxbox360 gamepads
    //
    public static int GetNumberOfPCGamePadsConnected()
    {
        int numOfPcxboxGamePads = 0;

        // A pad counts when IsAttached is true, whether or not anything on it is pressed, so the
        // result is between 0 and 4.
        if (input.GetGamePad(ExtendedPlayerIndex.Five).IsAttached == true)
            ++numOfPcxboxGamePads;
        if (input.GetGamePad(ExtendedPlayerIndex.Six).IsAttached == true)
            ++numOfPcxboxGamePads;
        if (input.GetGamePad(ExtendedPlayerIndex.Seven).IsAttached == true)
            ++numOfPcxboxGamePads;
        if (input.GetGamePad(ExtendedPlayerIndex.Eight).IsAttached == true)
            ++numOfPcxboxGamePads;

        return numOfPcxboxGamePads;
    }

    //
    // returns a list of struct PCGamepadsInfo containing the PCXBox360 devices index and Name
    // for use to make player profile connected to what pcgamepad index
    //
    public static List<PCGamePadsInfo> GetPCGamePadsInfos()
    {
        List<PCGamePadsInfo> pCGamePadsInfos = new List<PCGamePadsInfo>();

        // Entries are added in index order, so a list position is not the pad index. With pads on
        // Six and Eight, the list holds Six at position 0 and Eight at position 1.
        if (input.GetGamePad(ExtendedPlayerIndex.Five).IsAttached == true)
        {
            PCGamePadsInfo gamePadInfo = new PCGamePadsInfo();
            gamePadInfo.index = ExtendedPlayerIndex.Five;
            gamePadInfo.Name = input.GetGamePad(ExtendedPlayerIndex.Five).Name;    // Microsoft PC-joystick driver
            pCGamePadsInfos.Add(gamePadInfo);
        }
        if (input.GetGamePad(ExtendedPlayerIndex.Six).IsAttached == true)
        {
            PCGamePadsInfo gamePadInfo = new PCGamePadsInfo();
            gamePadInfo.index = ExtendedPlayerIndex.Six;
            gamePadInfo.Name = input.GetGamePad(ExtendedPlayerIndex.Six).Name;    // Microsoft PC-joystick driver
            pCGamePadsInfos.Add(gamePadInfo);
        }
        if (input.GetGamePad(ExtendedPlayerIndex.Seven).IsAttached == true)
        {
            PCGamePadsInfo gamePadInfo = new PCGamePadsInfo();
            gamePadInfo.index = ExtendedPlayerIndex.Seven;
            gamePadInfo.Name = input.GetGamePad(ExtendedPlayerIndex.Seven).Name;    // Microsoft PC-joystick driver
            pCGamePadsInfos.Add(gamePadInfo);
        }
        if (input.GetGamePad(ExtendedPlayerIndex.Eight).IsAttached == true)
        {
            PCGamePadsInfo gamePadInfo = new PCGamePadsInfo();
            gamePadInfo.index = ExtendedPlayerIndex.Eight;
            gamePadInfo.Name = input.GetGamePad(ExtendedPlayerIndex.Eight).Name;    // Microsoft PC-joystick driver
            pCGamePadsInfos.Add(gamePadInfo);
        }




        // Returns an empty list, not null, when no pad is attached.
        return pCGamePadsInfos;
    }

    //
    // given an index, check if any button on the pcx box controller is pressed
    // use for menu navigation
    //
    public static bool IsAnyButtonPressed(ExtendedPlayerIndex index)
    {
        // Buttons are tested from 11 down to 0, and the first pressed one returns true. Each test
        // fetches the extended state again instead of keeping one snapshot.
        if (input.GetGamePad(index).GetExtendedState().GetButton(11) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(10) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(9) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(8) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(7) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(6) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(5) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(4) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(3) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(2) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(1) == ButtonState.Pressed)
            return true;
        if (input.GetGamePad(index).GetExtendedState().GetButton(0) == ButtonState.Pressed)
            return true;
        return false;
    }

    //
    // returns the index of the first PC gamepad with a pressed button, otherwise the first PC gamepad index
    //
    public static ExtendedPlayerIndex GetNextPCGamepad()
    {
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Five) == true)
            return ExtendedPlayerIndex.Five;
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Six) == true)
            return ExtendedPlayerIndex.Six;
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Seven) == true)
            return ExtendedPlayerIndex.Seven;
        if (IsAnyButtonPressed(ExtendedPlayerIndex.Eight) == true)
            return ExtendedPlayerIndex.Eight;
        // Five is also returned when no pad has a button down, so callers cannot tell that case
        // apart from a press on pad Five.
        return ExtendedPlayerIndex.Five;
    }

    //
    // combined state of all PC gamepads
    //
    public static PCGamePadState AnyPCGamePadGetState()
    {
        // Each flag is an OR across the four pads, computed by its own AnyPCGamePad helper. One
        // call can therefore run GetState up to 24 times: six helpers times four pads.
        PCGamePadState state = new PCGamePadState();

        if (AnyPCGamePadUpPressed() == true)
            state.Up = true;

        if (AnyPCGamePadDownPressed() == true)
            state.Down = true;

        if (AnyPCGamePadLeftPressed() == true)
            state.Left = true;

        if (AnyPCGamePadRightPressed() == true)
            state.Right = true;

        if (AnyPCGamePadAttackPressed() == true)
            state.Attack = true;

        if (AnyPCGamePadBlockPressed() == true)
            state.Block = true;



        // Reset is never set here, so it stays false in the combined state even when a pad reports
        // it.
        return state;
    }

    //
    // state of the PC gamepad at the given index
    //
    public static PCGamePadState GetState(ExtendedPlayerIndex Index)
    {
        // All flags start false. Each input source below can only set flags, never clear them, so
        // the sources are combined as an OR.
        PCGamePadState state = new PCGamePadState();

            // Extended button 8 maps only to Reset.
            if (input.GetGamePad(Index).GetExtendedState().GetButton(8) == ButtonState.Pressed)
                state.Reset = true;


            // Buttons.RightShoulder   attack
            if (input.GetGamePad(Index).GetState().Buttons.RightShoulder == ButtonState.Pressed)
            {
                // Attack comes from either the standard right shoulder or extended button 2; both
                // set the same flag.
                state.Attack = true;
            }
            // button 2   attack
            if (input.GetGamePad(Index).GetExtendedState().GetButton(2) == ButtonState.Pressed)
            {
                state.Attack = true;
            }
            // Buttons.LeftShoulder   Block
            if (input.GetGamePad(Index).GetState().Buttons.LeftShoulder == ButtonState.Pressed)
            {
                // Block likewise comes from either the left shoulder or extended button 3.
                state.Block = true;
            }

            // button 3   Block
            if (input.GetGamePad(Index).GetExtendedState().GetButton(3) == ButtonState.Pressed)
            {
                state.Block = true;
            }

            // Pov1 counts hundredths of a degree clockwise from up, as the cases show: 9000 is
            // right, 18000 is down, and 4500 is the up-right diagonal that sets two flags. Any
            // value not listed, including one between the eight steps, sets no direction.
            int pov = input.GetGamePad(Index).GetExtendedState().Pov1;  
            switch (pov)
            {
                case 0:  // press UP
                    state.Up = true;
                    break;
                case 4500:  // press UP, RIGHT HERE
                    state.Up = true;
                    state.Right = true;
                    break;
                case 9000:  // press RIGHT
                    state.Right = true;
                    break;
                case 13500:  // press DOWN and RIGHT HERE
                    state.Right = true;
                    state.Down = true;
                    break;
                case 18000:   // press DOWN        
                    state.Down = true;
                    break;
                case 22500:  // press DOWN and LEFT        
                    state.Left = true;
                    state.Down = true;
                    break;
                case 27000:  // press LEFT        
                    state.Left = true;
                    break;
                case 31500:  // press LEFT and UP       
                    state.Left = true;
                    state.Up = true;
                    break;
            }


            // Each stick axis has a dead zone of 0.5, and the test is strict, so exactly 0.5 does
            // nothing. A stick at (0.7, 0.7) sets both Right and Up.
            if (input.GetGamePad(Index).GetState().ThumbSticks.Left.X < -0.5f)
            {
                state.Left = true;
            }

            if (input.GetGamePad(Index).GetState().ThumbSticks.Left.X > 0.5f)
            {
                state.Right = true;
            }

            if (input.GetGamePad(Index).GetState().ThumbSticks.Left.Y < -0.5f)
            {
                state.Down = true;
            }

            if (input.GetGamePad(Index).GetState().ThumbSticks.Left.Y > 0.5f)
            {
                state.Up = true;
            }

            // The right stick feeds the same four flags as the left, so either stick steers.
            if (input.GetGamePad(Index).GetState().ThumbSticks.Right.X < -0.5f)
            {
                state.Left = true;
            }

            if (input.GetGamePad(Index).GetState().ThumbSticks.Right.X > 0.5f)
            {
                state.Right = true;
            }

            if (input.GetGamePad(Index).GetState().ThumbSticks.Right.Y < -0.5f)
            {
                state.Down = true;
            }

            if (input.GetGamePad(Index).GetState().ThumbSticks.Right.Y > 0.5f)
            {
                state.Up = true;
            }



            // Opposite flags can both be true; for example, the hat pushed up while a stick is
            // pulled down sets both Up and Down.
            return state;
    }


    // Up
    public static bool AnyPCGamePadUpPressed()
    {
        // Each of these helpers builds a pad's full state with GetState and returns true at the
        // first of pads Five to Eight that sets the flag; otherwise it returns false.
        if (GetState(ExtendedPlayerIndex.Five).Up == true)
           return true;
        if (GetState(ExtendedPlayerIndex.Six).Up == true)
           return true;
        if (GetState(ExtendedPlayerIndex.Seven).Up == true)
           return true;
        if (GetState(ExtendedPlayerIndex.Eight).Up == true)
           return true;
        return false;
    }


    // Down
    public static bool AnyPCGamePadDownPressed()
    {
        // Down follows the same scan and can be true together with Up when the inputs disagree.
        if (GetState(ExtendedPlayerIndex.Five).Down == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Six).Down == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Seven).Down == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Eight).Down == true)
            return true;
        return false;

    }


    // Left
    public static bool AnyPCGamePadLeftPressed()
    {
        // Left merges the hat and both sticks across all four pads.
        if (GetState(ExtendedPlayerIndex.Five).Left == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Six).Left == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Seven).Left == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Eight).Left == true)
            return true;
        return false;
    }


    // Right
    public static bool AnyPCGamePadRightPressed()
    {
        // Right is true when any of the four pads sets it through the hat or a stick.
        if (GetState(ExtendedPlayerIndex.Five).Right == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Six).Right == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Seven).Right == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Eight).Right == true)
            return true;
        return false;

    }


    // Attack
    public static bool AnyPCGamePadAttackPressed()
    {
        // Attack combines the right shoulder and extended button 2 across the pads; a press on one
        // pad is enough.
        if (GetState(ExtendedPlayerIndex.Five).Attack == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Six).Attack == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Seven).Attack == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Eight).Attack == true)
            return true;
        return false;

    }


    // Block
    public static bool AnyPCGamePadBlockPressed()
    {
        // Block checks the left shoulder and extended button 3 the same way, and is the last
        // helper that AnyPCGamePadGetState calls.
        if (GetState(ExtendedPlayerIndex.Five).Block == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Six).Block == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Seven).Block == true)
            return true;
        if (GetState(ExtendedPlayerIndex.Eight).Block == true)
            return true;
        return false;

    }

}
}
