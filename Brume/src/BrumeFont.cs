using System;
using System.Collections.Generic;

namespace Brume
{
	/// <summary>
	/// Bitmap font drawn on the HUD. The sprite sheet mesh holds one glyph per character of
	/// the char map, in the same order. Messages stay on screen until Reset.
	/// </summary>
	public class BrumeFont : BrumeObject
	{
		private BrumeQuadGridMeshTextured fontMesh;
		private string charMap;
		private List<MessageStruct> messages = new List<MessageStruct>(10);

		public BrumeFont(Brume brume, string name, BrumeQuadGridMeshTextured fontMesh, string charMap)
			: base(brume, name)
		{
			this.fontMesh = fontMesh;
			this.charMap = charMap;
			this.Mesh = fontMesh;
			// The glyphs' background is transparent and the text stays over the scene.
			RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
			RenderStates.ZBuffered = false;
		}

		/// <summary>
		/// Adds a text whose top-left corner is at (x, y) in HUD units (see Brume.HUDX/HUDY);
		/// '\n' starts a new line. Characters missing from the char map leave a blank.
		/// </summary>
		public void AddMsg(float x, float y, string text)
		{
			MessageStruct message;
			message.x = x;
			message.y = y;
			message.msg = text;
			messages.Add(message);
		}

		/// <summary>
		/// Removes all messages.
		/// </summary>
		public void Reset()
		{
			messages.Clear();
		}

		/// <summary>
		/// Draws each character as its glyph quad, Size units high, placed after the previous one.
		/// </summary>
		public override void Render()
		{
			float largestSide = Math.Max(fontMesh.Width, fontMesh.Height);
			float advance = Size * fontMesh.Width / largestSide;
			float lineHeight = Size * fontMesh.Height / largestSide;

			foreach (MessageStruct message in messages)
			{
				float x = message.x + advance / 2;
				float y = message.y - lineHeight / 2;
				foreach (char c in message.msg)
				{
					if (c == '\n')
					{
						x = message.x + advance / 2;
						y -= lineHeight;
						continue;
					}
					int glyph = charMap.IndexOf(c);
					if (glyph >= 0 && glyph < fontMesh.NbrSprites)
					{
						BrumeMatrix world = BrumeMatrix.Scaling(Size, Size, Size);
						world.M41 = Pos.X + x;
						world.M42 = Pos.Y + y;
						world.M43 = Pos.Z;
						brume.GraphicApi.SetWorld(world);
						fontMesh.CurrentSprite = glyph;
						fontMesh.Render();
					}
					x += advance;
				}
			}
		}
	}
}
