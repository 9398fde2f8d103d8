using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameClasses
{
    //The camera flies over the level looking down at the play area, and scrolls forward (+Z) while playing.
    //Static, since the ships, enemies, boss, terrain and sounds all need it.
    public class GameCamera : Microsoft.Xna.Framework.GameComponent
    {
        private const float HEIGHT = 1500.0f;      //above the ground, so the +-1000 x +-600 play area is on screen
        private const float LOOK_AHEAD = 200.0f;   //looking a little ahead, not straight down
        private const float NEAR_PLANE = 1.0f;
        private const float FAR_PLANE = 6000.0f;

        public static Viewport myViewport;
        public static Matrix myView;
        public static Matrix myProjection;
        public static Vector3 CameraPos;
        public static Vector3 LookAtPos;
        public static bool moving;
        public static float cameraSpeed = 100.0f;  //units a second: a level is crossed in about a minute

        public GameCamera(Game game)
            : base(game)
        {
        }

        public void setAspect(float aspectRatio)
        {
            // Until this runs, myProjection is the all-zero default matrix, so it must be called
            // before anything is drawn.
            myProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, NEAR_PLANE, FAR_PLANE);
        }

        //over the middle of the level's width, at its start
        public void SetCameraStart(float levelWidth)
        {
            CameraPos = new Vector3(levelWidth / 2.0f, HEIGHT, 0.0f);
            LookAtPos = new Vector3(levelWidth / 2.0f, 0.0f, LOOK_AHEAD);
            // The view is built here too, so it is valid before the first Update moves it.
            myView = Matrix.CreateLookAt(CameraPos, LookAtPos, Vector3.Up);
            moving = true;
        }

        public override void Update(GameTime gameTime)
        {
            // Scrolling only runs in PLAYING; pausing leaves the camera where it is, and it
            // resumes from there.
            if (moving && GameState.currentState == (int)GameState.STATES.PLAYING)
            {
                // Camera and target move by the same step, so the viewing angle never changes. At
                // 60 frames a second a step is 100 / 60, about 1.67 units.
                float step = (float)gameTime.ElapsedGameTime.TotalSeconds * cameraSpeed;
                CameraPos.Z += step;
                LookAtPos.Z += step;
                myView = Matrix.CreateLookAt(CameraPos, LookAtPos, Vector3.Up);
            }
            base.Update(gameTime);
        }
    }
}
