/*
 * Draws the heads-up display over the 3D scene while the game is in the playing state: weapon
 * power meters, a highlight on the selected weapon, a life bar and life medals for each player,
 * plus a stack of timed text prompts. SetPlayers must run before the first playing-state Draw,
 * because Draw reads both players without null checks. AddPrompt appends to two parallel lists
 * with a five second lifetime. Update counts those lifetimes down and removes expired prompts from
 * the front.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using PlayerSpace;
using GameClasses;

namespace JointStrikeFighter
{
	public class GameTimeUI : DrawableGameComponent
	{
		SpriteBatch spriteBatch;
		SpriteFont spriteFont;
		Texture2D powerMeterCollectionTex, powerMeterTex, lifeMeterTex, livesTex, buttonsTex, buttonHighlight;
		public GameTimeUI(Game game)
			: base(game)
		{
			promptList = new List<string>();
			promptLifetime = new List<float>();
		}

		Vector2 powerPosPlayer1;
		Vector2 powerPosPlayer2;
		Vector2 lifePos;

		Vector2 powerCellOffset;
		Vector2 lifeCellOffset;

		Player player1, player2;

		/// <summary>
		/// Scales the life bar's vertical placement, the power cell offset and the size of the life
		/// medals.
		/// </summary>
		float uIScale = 0.7f;

		/// <summary>
		/// Parallel to promptLifetime: index i in one list matches index i in the other, so both
		/// must be added to and removed from together.
		/// </summary>
		List<string> promptList;
		List<float> promptLifetime;

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(Game.GraphicsDevice);
			// Load your sprite font

			spriteFont = Game.Content.Load<SpriteFont>("Arnprior");
			powerMeterCollectionTex = Game.Content.Load<Texture2D>("Textures/PowerMeterBackground");
			powerMeterTex = Game.Content.Load<Texture2D>("Textures/blankScreenTex");
			lifeMeterTex = Game.Content.Load<Texture2D>("Textures/LifeMeter");
			buttonHighlight = Game.Content.Load<Texture2D>("Textures/ButtonHighlight");
			livesTex = Game.Content.Load<Texture2D>("Textures/Medal");
			buttonsTex = Game.Content.Load<Texture2D>("Textures/Buttons");
			// This game component's draw function should get called after all 3D drawing finishes
			// so we draw on top
			this.DrawOrder = 99;

			powerPosPlayer1 = new Vector2(Game.GraphicsDevice.Viewport.TitleSafeArea.Left, Game.GraphicsDevice.Viewport.TitleSafeArea.Top);
			// The life row sits just under the scaled power meter background with a 2 pixel gap,
			// and Draw recomputes it each frame.
			lifePos = powerPosPlayer1 + new Vector2(0, powerMeterCollectionTex.Height * uIScale + 2);
			lifeCellOffset = new Vector2(50, 24);
			// With uIScale 0.7 this gives (35, 16.8).
			powerCellOffset = new Vector2(50, 24) * uIScale;
			// Player 2's panel is anchored 400 pixels left of the title-safe right edge.
			powerPosPlayer2 = new Vector2(Game.GraphicsDevice.Viewport.TitleSafeArea.Right - 400, Game.GraphicsDevice.Viewport.TitleSafeArea.Top);

			base.LoadContent();
		}
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			// Each lifetime loses the frame's elapsed seconds.
			for (int i = 0; i < promptLifetime.Count; i++)
				promptLifetime[i] -= (float)gameTime.ElapsedGameTime.TotalSeconds;
			// Only the front prompt is removed, at most one per frame. Prompts all start at 5
			// seconds and are appended in order, so the front one expires first; if two expire
			// together, the second goes on the next frame.
			if (promptLifetime.Count > 0 && promptLifetime[0] < 0)
			{
				promptLifetime.RemoveAt(0);
				promptList.RemoveAt(0);
			}
		}

		public override void Draw(GameTime gameTime)
		{
			if (GameState.currentState == GameState.STATE_PLAYING)
			{
				Game.GraphicsDevice.RenderState.DepthBufferEnable = true;
				lifePos = powerPosPlayer1 + new Vector2(0, powerMeterCollectionTex.Height * uIScale + 2);
				// Immediate mode draws in call order, which keeps each black shadow under its red
				// text. SaveState restores the device state after End so later 3D drawing is not
				// affected.
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
				// Status is drawn only for an active player with lives left and continues not
				// below zero. "Game Over!" appears only when the player is inactive with exactly
				// one life; other inactive cases draw nothing.
				if (player1.active && player1.lives > 0 && player1.continues >= 0)
				{
					drawStatus(player1, powerPosPlayer1, false);
				}
				else if (!player1.active && player1.lives == 1)
				{
					spriteBatch.DrawString(spriteFont, "Game Over!", powerPosPlayer1, Color.Red, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
				}

				if (player2.active && player2.lives > 0 && player2.continues >= 0)
				{
					drawStatus(player2, powerPosPlayer2, true);
				}
				else if (!player2.active && player2.lives == 1)
				{
					spriteBatch.DrawString(spriteFont, "Game Over!", powerPosPlayer2, Color.Red, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
				}
				int i = 1;
				foreach (string prompt in promptList)
				{
					// Prompt i (counting from 1) is centred horizontally and sits 30*i pixels
					// above the title-safe bottom, so the first prompt is lowest; the second sits
					// 60 pixels up. A black copy is offset one pixel up and left as a shadow.
					spriteBatch.DrawString(spriteFont, prompt, new Vector2(Game.GraphicsDevice.Viewport.Width / 2, Game.GraphicsDevice.Viewport.TitleSafeArea.Bottom) - Vector2.UnitY * 30 * i - Vector2.One, Color.Black, 0, spriteFont.MeasureString(prompt) / 2, 0.5f, SpriteEffects.None, 1);
					spriteBatch.DrawString(spriteFont, prompt, new Vector2(Game.GraphicsDevice.Viewport.Width / 2, Game.GraphicsDevice.Viewport.TitleSafeArea.Bottom) - Vector2.UnitY * 30 * i, Color.Red, 0, spriteFont.MeasureString(prompt) / 2, 0.5f, SpriteEffects.None, 0);
					i++;
				}
				spriteBatch.End();
			}
			base.Draw(gameTime);
		}
		public void SetPlayers(Player p1, Player p2)
		{
			player1 = p1;
			player2 = p2;
		}
		public void AddPrompt(string prompt)
		{
			promptList.Add(prompt);
			promptLifetime.Add(5f);
		}
		/// <summary>
		/// Offsets are pixel positions within the full size button artwork and are divided by
		/// scaleDownFactor 3 to reach screen size.
		/// </summary>
		private void drawStatus(Player P, Vector2 Origin, bool flipplayer)
		{
			int scaleDownFactor = 3;
			Vector2 CritterOffset = new Vector2(86, 12);
			Vector2 LaserOffset = new Vector2(624, 77);
			Vector2 ShotgunOffset = new Vector2(19, 76);
			Vector2 PlasmaOffset = new Vector2(558, 144);
			Vector2 offSet = Vector2.Zero;
			Vector2 critterButtonOffset = new Vector2(463, 0);
			Vector2 laserButtonOffset = new Vector2(529, 62);
			Vector2 shotgunButtonOffset = new Vector2(398, 62);
			Vector2 plasmaButtonOffset = new Vector2(463, 128);
			Vector2 buttonOffset = Vector2.Zero;
			if (flipplayer)
			{
				offSet = new Vector2(buttonsTex.Width / scaleDownFactor - lifeMeterTex.Width / scaleDownFactor, buttonsTex.Height / scaleDownFactor);
			}
			// Meter width is 354 scaled by power over MAX_POWER, then divided by 3. At half power
			// this is 177/3 = 59 pixels wide and 14 pixels tall. gunPower indices map 0 to laser,
			// 1 to critter, 2 to shotgun and 3 to plasma, with matching projectileColors.
			spriteBatch.Draw(powerMeterTex, new Rectangle((int)(Origin.X + CritterOffset.X / scaleDownFactor), (int)(Origin.Y + CritterOffset.Y / scaleDownFactor), (int)(354 * (P.gunPower[1] / (float)ProjectileManager.MAX_POWER)) / scaleDownFactor, 42 / scaleDownFactor), ProjectileManager.projectileColors[1]);
			spriteBatch.Draw(powerMeterTex, new Rectangle((int)(Origin.X + LaserOffset.X / scaleDownFactor), (int)(Origin.Y + LaserOffset.Y / scaleDownFactor), (int)(354 * (P.gunPower[0] / (float)ProjectileManager.MAX_POWER)) / scaleDownFactor, 42 / scaleDownFactor), ProjectileManager.projectileColors[0]);
			spriteBatch.Draw(powerMeterTex, new Rectangle((int)(Origin.X + ShotgunOffset.X / scaleDownFactor), (int)(Origin.Y + ShotgunOffset.Y / scaleDownFactor), (int)(354 * (P.gunPower[2] / (float)ProjectileManager.MAX_POWER)) / scaleDownFactor, 42 / scaleDownFactor), ProjectileManager.projectileColors[2]);
			spriteBatch.Draw(powerMeterTex, new Rectangle((int)(Origin.X + PlasmaOffset.X / scaleDownFactor), (int)(Origin.Y + PlasmaOffset.Y / scaleDownFactor), (int)(354 * (P.gunPower[3] / (float)ProjectileManager.MAX_POWER)) / scaleDownFactor, 42 / scaleDownFactor), ProjectileManager.projectileColors[3]);
			spriteBatch.Draw(buttonsTex, new Rectangle((int)Origin.X, (int)Origin.Y, buttonsTex.Width / scaleDownFactor, buttonsTex.Height / scaleDownFactor), Color.White);
			// A gunType outside 0 to 3 leaves buttonOffset at zero, so the highlight lands on the
			// panel origin.
			switch (P.gunType)
			{
				case 1: buttonOffset = critterButtonOffset; break;

				case 2: buttonOffset = shotgunButtonOffset; break;

				case 0: buttonOffset = laserButtonOffset; break;

				case 3: buttonOffset = plasmaButtonOffset; break;
			}
			spriteBatch.Draw(buttonHighlight, new Rectangle((int)(Origin.X + buttonOffset.X / scaleDownFactor), (int)(Origin.Y + buttonOffset.Y / scaleDownFactor), buttonHighlight.Width / scaleDownFactor, buttonHighlight.Height / scaleDownFactor), Color.White);
			// The red fill grows upward from the bottom of the life meter. Its height is 384/3 =
			// 128 times life/100, so at life 50 it is 64 pixels tall, with its top 64 pixels above
			// the meter's bottom.
			spriteBatch.Draw(powerMeterTex, new Rectangle((int)(Origin.X + offSet.X + 12 / scaleDownFactor), (int)(Origin.Y + buttonsTex.Height / scaleDownFactor + lifeMeterTex.Height / scaleDownFactor - 384 / scaleDownFactor * P.life / 100f), 42 / scaleDownFactor, (int)(384 / scaleDownFactor * P.life / 100f)), Color.Red);
			// The meter frame is drawn after the fill so its artwork covers the bar.
			spriteBatch.Draw(lifeMeterTex, new Rectangle((int)(Origin.X + offSet.X), (int)(Origin.Y + buttonsTex.Height / scaleDownFactor), lifeMeterTex.Width / scaleDownFactor, lifeMeterTex.Height / scaleDownFactor), Color.White);
			int livesDirection = 1;
			if (flipplayer)
			{
				// For player 2, the medal row starts further left and then runs leftward.
				offSet.X = (buttonsTex.Width - 3 * lifeMeterTex.Width) / scaleDownFactor;
				livesDirection = -1;
			}
			// At most 10 medals are drawn. They are spaced half a medal width apart and drawn at
			// 0.7/2 of the medal texture size.
			for (int i = 0; i < P.lives && i < 10; i++)
			{
				Rectangle livesLoc = new Rectangle((int)(Origin.X + offSet.X + lifeMeterTex.Width / scaleDownFactor + (livesTex.Width / 2) * i * livesDirection), (int)(Origin.Y + buttonsTex.Height / scaleDownFactor), (int)(livesTex.Width * uIScale) /2, (int)(livesTex.Height * uIScale) /2);
				spriteBatch.Draw(livesTex, livesLoc, Color.White);
			}
		}
		static readonly Color[] GunPowerColors = new Color[] { Color.Red, Color.Yellow, Color.Blue, Color.Green };

	}
}
