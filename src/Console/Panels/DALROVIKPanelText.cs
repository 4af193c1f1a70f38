/*
 * Panel that lays text out as characters over a grid of background and border tiles, then copies
 * that grid onto its parent console. AddText queues source lines and sets WasUpdated. Update
 * reprints when WasUpdated is set and the current transition allows text. During a fade effect it
 * instead prints with colours blended toward black and a cap on characters per string. Each print
 * rebuilds the rendered strings, then RenderPanelTiles calls Clear to rebuild the tile grid before
 * laying characters over it. UpdateConsole copies the grid only when IShouldUpdate, then resets
 * WasUpdated.
 */
using System.Collections.Generic;
using DALROVIK.Util;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.GameData.Sprites;
namespace DALROVIK.Console.Panels
{
	public class DALROVIKPanelText : DALROVIKPanel
	{
		/// <summary>
		/// Template rows for Clear. '#' selects bakeSprite, '*' selects bakeHighlightSprite and any
		/// other character the background; every row is assumed to be as long as row 0.
		/// </summary>
		public List<string> Baked;
		protected int XBakeOffset;
		protected int YBakeOffset;
		protected string bakeSprite;
		protected string bakeHighlightSprite;
		protected string titleString;
		/// <summary>
		/// Rendered strings, rebuilt on every Print: the title first when set, then the content
		/// lines.
		/// </summary>
		protected List<DALROVIKString> strings;
		/// <summary>
		/// Source lines; SizeStrings rewraps them in place.
		/// </summary>
		protected List<string> fullText;
		protected List<string> printedText;
		/// <summary>
		/// Console-coordinate content rectangle; only its Width and Height are read in this class,
		/// while positions use the panel-local margin fields.
		/// </summary>
		protected DALROVIKRect margin;
		protected int marginLeft;
		protected int marginRight;
		protected int marginTop;
		protected int marginBottom;
		/// <summary>
		/// Indexed [x, y] in panel-local cells, sized Bounds.Width by Bounds.Height; Clear and
		/// BlankConsole replace it wholesale.
		/// </summary>
		protected DALROVIKTileInstance[,] panelTiles;
		/// <summary>
		/// A single digit "0", "1" or "2", concatenated into base-3 strings to pick connected
		/// border frames.
		/// </summary>
		protected string borderThickness;
		public string TitleString {
			get { return titleString; }
			set { titleString = value; }
		}
		public int MarginLeft {
			get { return marginLeft; }
			// Every margin setter recomputes margin at once, so the rectangle never lags the four
			// fields.
			set {
				marginLeft = value;
				UpdateMargin ();
			}
		}
		public int MarginRight {
			get { return marginRight; }
			set {
				marginRight = value;
				UpdateMargin ();
			}
		}
		public int MarginTop {
			get { return marginTop; }
			set {
				marginTop = value;
				UpdateMargin ();
			}
		}
		public int MarginBottom {
			get { return marginBottom; }
			set {
				marginBottom = value;
				UpdateMargin ();
			}
		}
		public int MarginTitle { get; set; }
		/// <summary>
		/// Per-string cap on characters RenderPanelTiles places; int.MaxValue means no cap, and it
		/// is lowered only while a fade effect runs.
		/// </summary>
		private int characterRestriction = int.MaxValue;
		public DALROVIKPanelText(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style)
			: base(parent, bounds, style)
		{
			Baked = new List<string> ();
			CurrentState = "Start";
			titleString = "";
			strings = new List<DALROVIKString> ();
			fullText = new List<string> ();
			printedText = new List<string> ();
			renderText = true;
			marginLeft = 1;
			marginRight = 1;
			marginTop = 1;
			marginBottom = 1;
			if (Style.BorderSprite == "BORDER_SINGLE") {
				borderThickness = "1";
			} else if (Style.BorderSprite == "BORDER_DOUBLE") {
				borderThickness = "2";
			} else {
				// Any border sprite other than the two named ones gives thickness "0".
				borderThickness = "0";
			}
			// Margin and tile grid are built here so that a print or console update never meets an
			// empty grid.
			UpdateMargin ();
			Clear ();
		}
		/// <summary>
		/// Appends rather than replaces, so baking twice stacks rows; the template shows only after
		/// the next Clear.
		/// </summary>
		public void Bake(int x, int y, List<string> template, string sprite, string highlightSprite)
		{
			Baked.AddRange (template);
			XBakeOffset = x;
			YBakeOffset = y;
			bakeSprite = sprite;
			bakeHighlightSprite = highlightSprite;
		}
		public override void Transition(string state, bool blankConsole = true)
		{
			base.Transition (state, blankConsole);
			// Once the base picks the new state, text visibility follows that transition's
			// RenderDuring flag.
			renderText = Transitions [CurrentState].RenderDuring;
		}
		public override void Update(float time)
		{
			base.Update (time);
			if (EffectActive) {
				if (Style.TextStyle == DALROVIKRenderTextStyle.Fade) {
					// For example, 0.25 elapsed of a 1.0 render time gives 0.25, flipped to 0.75
					// while Opening; with a margin width of 20 the cap becomes 15 characters.
					float percent = effectElapsed / Style.TextRenderTime;
					if (PopupState == DALROVIKPopupState.Opening) {
						percent = 1f - percent;
					}
					characterRestriction = (int)(margin.Width * percent);
					Print (percent);
				}
				// Returning here skips the normal reprint path for as long as the effect runs.
				return;
			}
			characterRestriction = int.MaxValue;
			if (PopupState == DALROVIKPopupState.Stable) {
				renderText = Transitions [CurrentState].RenderAfter;
			} else {
				renderText = Transitions [CurrentState].RenderDuring;
			}
			// Reprints only when something marked the panel dirty and the current state shows
			// text.
			if (WasUpdated && renderText) {
				Print ();
			}
		}
		public override void SetBounds(DALROVIKRect bounds)
		{
			base.SetBounds (bounds);
			// The margin and the tile grid must follow the new bounds, or later prints and console
			// updates would index an array of the old size.
			UpdateMargin ();
			Clear ();
		}
		public virtual void UpdateMargin()
		{
			margin = new DALROVIKRect (Bounds.X + marginLeft, Bounds.Y + marginTop, Bounds.Width - marginLeft - marginRight, Bounds.Height - marginTop - marginBottom, true);
		}
		public void AddText(string line)
		{
			fullText.Add (line);
			WasUpdated = true;
		}
		public void ClearText()
		{
			UpdateMargin ();
			fullText.Clear ();
			printedText.Clear ();
			strings.Clear ();
			WasUpdated = true;
		}
		/// <summary>
		/// Word-wraps fullText to margin.Width, measuring each word without the first "{#...}" span
		/// and any "{#}", while keeping the full word, tags included, in the output. With width 10,
		/// "aaa bbb ccc" becomes "aaa bbb" (remaining 10→6→2), then "ccc" starts a new line with
		/// remaining 10-3+1 = 8. A first word that does not fit pushes an empty line ahead of it.
		/// </summary>
		public void SizeStrings()
		{
			List<string> sizedLines = new List<string> ();
			bool lineStarted = false;
			while (fullText.Count > 0) {
				lineStarted = false;
				string[] words = fullText [0].Split (' ');
				int remaining = margin.Width;
				string line = "";
				foreach (string word in words) {
					string visible = word;
					int start = word.IndexOf ("{#");
					if (start != -1) {
						int end = word.IndexOf ("}");
						visible = word.Substring (0, start) + word.Substring (end + 1);
					}
					start = visible.IndexOf ("{#}");
					if (start > -1) {
						int end = visible.IndexOf ("}");
						visible = visible.Substring (0, start) + visible.Substring (end + 1);
					}
					if (visible.Length + 1 >= remaining) {
						sizedLines.Add (line);
						line = word;
						lineStarted = true;
						remaining = margin.Width - visible.Length + 1;
					} else {
						if (lineStarted) {
							line += " ";
						}
						lineStarted = true;
						line += word;
						remaining -= visible.Length + 1;
					}
				}
				sizedLines.Add (line);
				// Consumes source lines from the front; the wrapped lines are appended only after
				// the loop, so fullText ends up holding just those. Empty fullText stays empty.
				fullText.RemoveAt (0);
			}
			foreach (string sizedLine in sizedLines) {
				fullText.Add (sizedLine);
			}
		}
		/// <summary>
		/// Draws text whatever renderText says, then blends every string toward black by percent.
		/// </summary>
		public virtual void Print(float percent)
		{
			strings.Clear ();
			if (titleString != "") {
				// The title sits on row 0, the top border row, at column MarginTitle.
				strings.Add (LoadedData.Font.PrintLine (MarginTitle, 0, titleString, Style.TitleColor, DALROVIKColor.Black));
			}
			PrintContent (int.MaxValue);
			for (int i = 0; i < strings.Count; i++) {
				strings [i].LerpColor (DALROVIKColor.Black, percent);
			}
			RenderPanelTiles ();
			WasUpdated = true;
		}
		public virtual void Print()
		{
			strings.Clear ();
			// When text is hidden, strings stay empty, so only background and border reach the
			// tiles.
			if (renderText) {
				if (titleString != "") {
					strings.Add (LoadedData.Font.PrintLine (MarginTitle, 0, titleString, Style.TitleColor, DALROVIKColor.Black));
				}
				PrintContent (int.MaxValue);
			}
			RenderPanelTiles ();
			WasUpdated = true;
		}
		public void PrintContent(int max = int.MaxValue)
		{
			// Starts at the panel-local marginLeft and marginTop, appending into strings with
			// margin.Height and max as limits.
			LoadedData.Font.PrintLines (marginLeft, marginTop, fullText, Style.TextColor, DALROVIKColor.Black, strings, margin.Height, max);
		}
		public void RenderPanelTiles()
		{
			// Rebuilding the background first stops characters from the previous print from
			// lingering.
			Clear ();
			for (int i = 0; i < strings.Count; i++) {
				for (int j = 0; j < strings [i].Characters.Count && j < characterRestriction; j++) {
					DALROVIKChar character = strings [i].Characters [j];
					// Characters outside the panel grid are dropped instead of indexing out of
					// range.
					if (character.X >= 0 && character.X < Bounds.Width && character.Y >= 0 && character.Y < Bounds.Height) {
						panelTiles [character.X, character.Y].Character = character;
					}
				}
			}
		}
		/// <summary>
		/// Fills every cell with background frame 0, with no border, and writes it to the console
		/// at once rather than waiting for UpdateConsole.
		/// </summary>
		public override void BlankConsole()
		{
			panelTiles = new DALROVIKTileInstance[Bounds.Width, Bounds.Height];
			for (int x = 0; x < Bounds.Width; x++) {
				int consoleX = x + Bounds.X;
				for (int y = 0; y < Bounds.Height; y++) {
					DALROVIKObject sprite = LoadedData.UI [Style.BackgroundSprite];
					panelTiles [x, y] = new DALROVIKTileInstance (sprite, 0);
					int consoleY = y + Bounds.Y;
					DALROVIKSpriteFrame frame = panelTiles [x, y].TileSprite.GetFrame (panelTiles [x, y].SpriteData);
					ParentConsole [consoleX, consoleY].Glyph = frame.Glyph;
					ParentConsole [consoleX, consoleY].BackgroundColor = frame.BackColor;
					ParentConsole [consoleX, consoleY].ForegroundColor = frame.Color;
				}
			}
			WasUpdated = true;
		}
		public override void Clear()
		{
			panelTiles = new DALROVIKTileInstance[Bounds.Width, Bounds.Height];
			DALROVIKObject sprite = null;
			byte spriteData = 0;
			for (int x = 0; x < Bounds.Width; x++) {
				for (int y = 0; y < Bounds.Height; y++) {
					// Edge cells take the border sprite. A connected sprite gets a four-digit
					// base-3 string built from the thickness, and corners are tested before
					// straight edges; a double border's top-left corner, for example, uses "0220".
					if (x == 0 || x == Bounds.Width - 1 || y == 0 || y == Bounds.Height - 1) {
						sprite = LoadedData.UI [Style.BorderSprite];
						if (sprite.SpriteMode == DALROVIKSpriteMode.Connected) {
							if (x == 0 && y == 0) {
								spriteData = DALROVIKMath.FromBase3 ("0" + borderThickness + borderThickness + "0");
							} else if (x == 0 && y == Bounds.Height - 1) {
								spriteData = DALROVIKMath.FromBase3 (borderThickness + "0" + borderThickness + "0");
							} else if (x == Bounds.Width - 1 && y == 0) {
								spriteData = DALROVIKMath.FromBase3 ("0" + borderThickness + "0" + borderThickness);
							} else if (x == Bounds.Width - 1 && y == Bounds.Height - 1) {
								spriteData = DALROVIKMath.FromBase3 (borderThickness + "00" + borderThickness);
							} else if (x == Bounds.Width - 1 || x == 0) {
								spriteData = DALROVIKMath.FromBase3 (borderThickness + borderThickness + "00");
							} else if (y == 0 || y == Bounds.Height - 1) {
								spriteData = DALROVIKMath.FromBase3 ("00" + borderThickness + borderThickness);
							}
						} else {
							spriteData = 0;
						}
					} else {
						// The template stamps only interior cells, at XBakeOffset and YBakeOffset
						// relative to the panel.
						if (Baked.Count > 0 && x >= XBakeOffset && x < XBakeOffset + Baked [0].Length && y >= YBakeOffset && y < YBakeOffset + Baked.Count) {
							char bakedChar = Baked [y - YBakeOffset] [x - XBakeOffset];
							if (bakedChar == '#') {
								sprite = LoadedData.UI [bakeSprite];
							} else if (bakedChar == '*') {
								sprite = LoadedData.UI [bakeHighlightSprite];
							} else {
								sprite = LoadedData.UI [Style.BackgroundSprite];
							}
						} else {
							sprite = LoadedData.UI [Style.BackgroundSprite];
						}
						// Animated interior tiles start odd rows one frame ahead of even rows.
						if (sprite.SpriteMode == DALROVIKSpriteMode.Animated) {
							if (y % 2 == 0) {
								spriteData = 0;
							} else {
								spriteData = 1;
							}
						} else {
							spriteData = 0;
						}
					}
					panelTiles [x, y] = new DALROVIKTileInstance (sprite, spriteData);
				}
			}
			WasUpdated = true;
		}
		public override void Resize(float p)
		{
			base.Resize (p);
			// Reprints so text follows the resized bounds.
			Print ();
		}
		public override void UpdateConsole(byte animationOffset)
		{
			// Only a panel that reports it should update copies its tiles; WasUpdated is reset
			// afterwards.
			if (IShouldUpdate) {
				for (int x = 0; x < Bounds.Width; x++) {
					int consoleX = x + Bounds.X;
					for (int y = 0; y < Bounds.Height; y++) {
						int consoleY = y + Bounds.Y;
						DALROVIKTileInstance tile = panelTiles [x, y];
						if (tile.Character != null) {
							ParentConsole [consoleX, consoleY].Glyph = tile.Character.Glyph;
							ParentConsole [consoleX, consoleY].BackgroundColor = tile.Character.BackColor;
							ParentConsole [consoleX, consoleY].ForegroundColor = tile.Character.ForeColor;
						} else {
							byte frameIndex = tile.SpriteData;
							if (tile.TileSprite.SpriteMode == DALROVIKSpriteMode.Animated) {
								// Frame is (offset + SpriteData) mod frame count; offset 5, data 1
								// and 4 frames give frame 2. Other sprites use SpriteData as the
								// frame directly.
								frameIndex = (byte)((animationOffset + tile.SpriteData) % tile.TileSprite.Frames.Count);
							}
							DALROVIKSpriteFrame frame = tile.TileSprite.GetFrame (frameIndex);
							ParentConsole [consoleX, consoleY].Glyph = frame.Glyph;
							ParentConsole [consoleX, consoleY].BackgroundColor = frame.BackColor;
							ParentConsole [consoleX, consoleY].ForegroundColor = frame.Color;
						}
					}
				}
				WasUpdated = false;
			}
		}
	}
}
