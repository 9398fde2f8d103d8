using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using JointStrikeFighter;
using Microsoft.Xna.Framework.GamerServices;
using PlayerSpace;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JointStrikeFuture.Tests
{
    /// <summary>Runs Game1 as the start command does: a pad script on standard input, what it prints captured.</summary>
    public class Session
    {
        public readonly Game1 Game = new Game1();
        public string Output;

        /// <summary>Runs the script; the hook, if any, runs just before the pads of frame hookFrame are read.</summary>
        public static Session Run(string script, bool paid = false, int hookFrame = 0, Action<Session> hook = null)
        {
            // Frames count from 1, so the default hookFrame of 0 never matches and a null hook is
            // never called.
            return Drive(script, (session, frame) => { if (frame == hookFrame) hook(session); }, paid);
        }

        /// <summary>Runs the script, calling before(session, frame) just before the pads of each frame are read.</summary>
        public static Session Drive(string script, Action<Session, int> before, bool paid = false)
        {
            Session session = new Session();
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetIn(new ScriptReader(script, frame => before(session, frame)));
            Console.SetOut(output);
            Guide.IsTrialMode = !paid;
            try
            {
                session.Game.Run();
            }
            finally
            {
                Console.SetOut(console);
                // Runs are left in trial mode, so a later run is paid only when it asks.
                Guide.IsTrialMode = true;
            }
            session.Output = output.ToString();
            return session;
        }

        public T Field<T>(string name)
        {
            // A misspelled or public field name yields no FieldInfo, and the call throws.
            return (T)typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        public Player Player1 { get { return Field<Player>("player1"); } }
        public Player Player2 { get { return Field<Player>("player2"); } }
        public GameClasses.LevelSettings Level { get { return Field<GameClasses.LevelSettings>("level"); } }

        /// <summary>The frame number of the first printed line holding the text, or -1.</summary>
        public int FrameOf(string text)
        {
            string line = Output.Split('\n').FirstOrDefault(l => l.Contains(text));
            // The frame number is the text from the seventh character up to the first colon. For
            // example, a first colon at index 9 gives characters 6 to 8. A non-numeric slice
            // throws.
            return line == null ? -1 : int.Parse(line.Substring(6, line.IndexOf(':') - 6));
        }
    }

    class ScriptReader : StringReader
    {
        private readonly Action<int> before;
        private int frame;

        public ScriptReader(string script, Action<int> before)
            : base(script)
        {
            this.before = before;
        }

        public override string ReadLine()
        {
            // Pre-increment makes the first read frame 1, so the hook runs before that frame's
            // line is consumed. Each read is one frame, and the read returns null once the script
            // runs out.
            before(++frame);
            return base.ReadLine();
        }
    }

    /// <summary>Pad scripts: one line a frame.</summary>
    public static class Pad
    {
        public static string Frames(int count, string line = "")
        {
            return string.Concat(Enumerable.Repeat(line + "\n", count));
        }

        public static string Lines(params string[] lines)
        {
            return string.Join("\n", lines) + "\n";
        }

        /// <summary>Skips the intro and chooses Play with pad 1 alone: playing level 1 from frame 4.</summary>
        public static readonly string Play = Lines("1:Start", "", "1:A");
    }
}
