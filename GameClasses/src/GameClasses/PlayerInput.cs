/*
 * Polls two gamepads each frame into static fields that any code can read, and keeps the previous
 * frame's states so callers can compare the two to detect presses and releases. Which physical pad
 * feeds each slot is held privately and can be exchanged with swapPlayer1Controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace GameClasses
{
    public class PlayerInput : Microsoft.Xna.Framework.GameComponent
    {
        public static GamePadState gamePadState1;
        public static GamePadState gamePadState2;

        public static GamePadState previousGamePadState1;
        public static GamePadState previousGamePadState2;

        private PlayerIndex player1;
        private PlayerIndex player2;

        public static bool playerSwapped;
		
        public PlayerInput(Game game) : base(game)
        {
            gamePadState1 = new GamePadState();
            gamePadState2 = new GamePadState();
        }

        public override void Initialize()
        {
            player1 = PlayerIndex.One;
            player2 = PlayerIndex.Two;
            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            // The old states are saved before polling; reversing the order would make current and
            // previous equal, and no press would ever register as new.
            previousGamePadState1 = gamePadState1;
            previousGamePadState2 = gamePadState2;

            gamePadState1 = GamePad.GetState(player1);
            gamePadState2 = GamePad.GetState(player2);
            
            base.Update(gameTime);
        }

        /// <summary>
        /// The swap flips playerSwapped and exchanges the pad indices. It also exchanges both the
        /// current and previous states, so the slots match the newly mapped pads at once. A
        /// comparison made before the next Update then sees no false press caused by the swap
        /// itself.
        /// </summary>
        public void swapPlayer1Controller()
        {
            if (playerSwapped)
                playerSwapped = false;
            else
                playerSwapped = true;

            PlayerIndex temp = player1;

            player1 = player2;
            player2 = temp;

            GamePadState tempState = previousGamePadState1;

            previousGamePadState1 = previousGamePadState2;
            previousGamePadState2 = tempState;

            tempState = gamePadState1;
            gamePadState1 = gamePadState2;
            gamePadState2 = tempState;
        }
    }
}
