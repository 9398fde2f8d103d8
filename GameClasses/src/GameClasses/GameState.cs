namespace GameClasses
{
    //Keeps track of the states of the game: paused, title, etc :     
    public class GameState : Microsoft.Xna.Framework.GameComponent
    {
        /*may need to be accessed very often, so it's static. And since it's static, I don't
        *have to initialize a new instance of 'GameState' everytime I need to access it*/ 
        static  public int currentState;
        /// <summary>
        /// Nothing here sets this above zero. Update only lowers it while it is above zero, so the
        /// last frame can leave it slightly negative.
        /// </summary>
        static public float currentStateTimeOut = 0.0f;
        
        public GameState(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            // The game starts straight in PLAYING, not INTRO; camera scrolling and most projectile
            // updates only run in this state.
            GameState.currentState = (int)STATES.PLAYING;
            
            base.Initialize();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (currentStateTimeOut > 0.0f)
                currentStateTimeOut -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            switch (currentState)
            {
                case (int)STATES.INTRO:
                    break;
                case (int)STATES.MENU:
                    //on starting or entering the menu:
                    break;
                case (int)STATES.PAUSED:
                    break;
                case (int)STATES.PLAYING:
                    break;
                case (int)STATES.CONTINUE:
                    //thou art dead, wants to continue? y/n?
                    break;
            }
            base.Update(gameTime);
        }

        //the states of the game; here they are, for fast testability!:
        public enum STATES { INTRO, MENU, PAUSED, PLAYING, CONTINUE, CREDITS, GAMEOVER, STATS, BEATGAME, CONTROLS, PLAYERCHOICE, TRIALOVER, CONFIRMEXIT };

        //the same states under the names the game's screens use:
        public const int STATE_INTRO = (int)STATES.INTRO;
        /// <summary>
        /// Each alias holds the same int as its enum member, so currentState can be compared with
        /// either form. Several names differ, e.g. STATE_LEVELCOMPLETE is STATS and
        /// STATE_GAMESELECT is PLAYERCHOICE. Reordering the enum changes every stored int.
        /// </summary>
        public const int STATE_MENU = (int)STATES.MENU;
        public const int STATE_PAUSED = (int)STATES.PAUSED;
        public const int STATE_PLAYING = (int)STATES.PLAYING;
        public const int STATE_GAMEOVERCONTINUE = (int)STATES.CONTINUE;
        public const int STATE_CREDITS = (int)STATES.CREDITS;
        public const int STATE_GAMEOVER = (int)STATES.GAMEOVER;
        public const int STATE_LEVELCOMPLETE = (int)STATES.STATS;
        public const int STATE_FINALSCREEN = (int)STATES.BEATGAME;
        public const int STATE_CONTROLS = (int)STATES.CONTROLS;
        public const int STATE_GAMESELECT = (int)STATES.PLAYERCHOICE;
        public const int STATE_TRIALMODEOVER = (int)STATES.TRIALOVER;
        public const int STATE_EXIT_TO_TITLE_CONFIRM = (int)STATES.CONFIRMEXIT;
    }
}
