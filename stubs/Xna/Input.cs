// Stands in for the XNA Framework 3.1: game pads, read from standard input, one line a frame.
// A line holds tokens pad:control, e.g. "1:Start 2:A 1:Up 1:RightTrigger 1:LeftStick=0,1"; a blank line
// is a frame with nothing pressed. A pad counts as connected from the first line that names it.
using System;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons
    {
        public ButtonState A { get; internal set; }
        public ButtonState B { get; internal set; }
        public ButtonState X { get; internal set; }
        public ButtonState Y { get; internal set; }
        public ButtonState Start { get; internal set; }
        public ButtonState Back { get; internal set; }
        public ButtonState BigButton { get; internal set; }
    }

    public struct GamePadDPad
    {
        public ButtonState Up { get; internal set; }
        public ButtonState Down { get; internal set; }
        public ButtonState Left { get; internal set; }
        public ButtonState Right { get; internal set; }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
    }

    public struct GamePadTriggers
    {
        public float Right { get; internal set; }
    }

    public struct GamePadState
    {
        internal GamePadButtons buttons;
        internal GamePadDPad dPad;
        internal GamePadThumbSticks thumbSticks;
        internal GamePadTriggers triggers;

        public bool IsConnected { get; internal set; }
        public GamePadButtons Buttons { get { return buttons; } }
        public GamePadDPad DPad { get { return dPad; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }
    }

    public static class GamePad
    {
        private static readonly GamePadState[] states = new GamePadState[4];
        private static readonly bool[] connected = new bool[4];

        /// <summary>
        /// The state stays fixed for the whole frame from the line read, and a pad once named stays
        /// connected to the end, unlike XNA, which polls the hardware and reports disconnection.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return states[(int)playerIndex];
        }

        internal static void Reset()
        {
            Array.Clear(states, 0, 4);
            Array.Clear(connected, 0, 4);
        }

        /// <summary>Reads the pads of one frame; false at the end of input.</summary>
        internal static bool ReadFrame(TextReader input)
        {
            string line = input.ReadLine();
            if (line == null)
                return false;
            GamePadState[] next = new GamePadState[4];
            foreach (string token in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = token.Split(':');
                int pad;
                if (parts.Length != 2 || !int.TryParse(parts[0], out pad) || pad < 1 || pad > 4)
                    throw new FormatException("Bad pad token: " + token);
                connected[pad - 1] = true;
                Press(ref next[pad - 1], parts[1]);
            }
            for (int i = 0; i < 4; i++)
            {
                next[i].IsConnected = connected[i];
                states[i] = next[i];
            }
            return true;
        }

        private static void Press(ref GamePadState state, string control)
        {
            switch (control)
            {
                case "A": state.buttons.A = ButtonState.Pressed; return;
                case "B": state.buttons.B = ButtonState.Pressed; return;
                case "X": state.buttons.X = ButtonState.Pressed; return;
                case "Y": state.buttons.Y = ButtonState.Pressed; return;
                case "Start": state.buttons.Start = ButtonState.Pressed; return;
                case "Back": state.buttons.Back = ButtonState.Pressed; return;
                case "BigButton": state.buttons.BigButton = ButtonState.Pressed; return;
                case "Up": state.dPad.Up = ButtonState.Pressed; return;
                case "Down": state.dPad.Down = ButtonState.Pressed; return;
                case "Left": state.dPad.Left = ButtonState.Pressed; return;
                case "Right": state.dPad.Right = ButtonState.Pressed; return;
                // The trigger here is only 0 or 1, where XNA reports an analog value between them.
                case "RightTrigger": state.triggers.Right = 1.0f; return;
            }
            string[] stick = control.StartsWith("LeftStick=") ? control.Substring(10).Split(',') : null;
            if (stick == null || stick.Length != 2)
                throw new FormatException("Bad pad control: " + control);
            // Stick values are taken as written, with no dead zone and no clamping to -1..1,
            // unlike XNA's default GetState.
            state.thumbSticks.Left = new Vector2(float.Parse(stick[0], CultureInfo.InvariantCulture), float.Parse(stick[1], CultureInfo.InvariantCulture));
        }
    }
}
