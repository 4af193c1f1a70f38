/*
 * Maps characters to glyph names loaded from XML and lays text out as DALROVIKString lists of
 * positioned, coloured DALROVIKChars. Print wraps words inside a rectangle and highlights text wrapped
 * in {[ ]} tags, and Simulate runs the same wrapping only to count lines. PrintLine and PrintLines
 * read colour tags of the form {#RRGGBB|#RRGGBB} ending in {#}, and switch back to the base
 * colours at the closing tag. Characters with no entry in Glyphs are drawn with DefaultGlyph and
 * stored as "?".
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DALROVIK.Util;

using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace DALROVIK.GameData.Sprites
{
    public class DALROVIKFont : DALROVIKDataObject
    {
        public string DefaultGlyph;
        public Dictionary<string, string> Glyphs;

        /// <summary>
        /// With an empty Glyphs table every character falls back to DefaultGlyph.
        /// </summary>
        public DALROVIKFont()
        {
            DefaultGlyph = "?";
            Glyphs = new Dictionary<string, string>();

        }

        /// <summary>
        /// Needs a Default attribute and Glyph children that each carry Char and Glyph attributes.
        /// A missing attribute or a duplicate Char fails the dictionary fill and is rethrown
        /// wrapped as "XML Parse Error".
        /// </summary>
        public DALROVIKFont(XmlNode node)
            : base(node)
        {
            try
            {
                DefaultGlyph = node.Attributes["Default"].Value;

                XmlNodeList GlyphList = node.SelectNodes("Glyph");
                Glyphs = new Dictionary<string, string>();
                for (int i = 0; i < GlyphList.Count; ++i)
                {
                    Glyphs.Add(
                        GlyphList[i].Attributes["Char"].Value,
                        GlyphList[i].Attributes["Glyph"].Value);
                }
            }
            catch (Exception e)
            {
                throw new Exception("XML Parse Error", e);
            }
        }

        /// <summary>
        /// Writes the same attribute and child layout that the XmlNode constructor reads back.
        /// </summary>
        public override void Save(XmlDocument doc, XmlNode node)
        {
            base.Save(doc, node);
            DALROVIKXmlHelp.AppendAttribute(doc, node, "Default", DefaultGlyph);
            XmlNode glyphNode;
            foreach(KeyValuePair<string, string> glyph in Glyphs)
            {
                glyphNode = doc.CreateElement("Glyph");
                DALROVIKXmlHelp.AppendAttribute(doc, glyphNode, "Char", glyph.Key);
                DALROVIKXmlHelp.AppendAttribute(doc, glyphNode, "Glyph", glyph.Value);
                node.AppendChild(glyphNode);
            }
        }

        /// <summary>
        /// Mirrors Print's wrapping without building characters, and returns the number of lines
        /// used, starting at 1. Words are measured as given, with no tag stripping. Example: width
        /// 10, indent 2, "aaaa bbbbb cc" leaves 5 columns after "aaaa ", 0 after "bbbbb", then
        /// wraps for "cc" and returns 2.
        /// </summary>
        public int Simulate(DALROVIKRect bounds, string text, int indent)
        {
            int x = bounds.X;
            int y = bounds.Y;
            int remainingWidth = 0;
            int linesUsed = 1;

            String[] words = text.Split(' ');

            remainingWidth = bounds.Width;
            foreach (string word in words)
            {
                if (word.Length > remainingWidth)
                {
                    // we're at the end of the line, wrap it
                    y++;
                    linesUsed = linesUsed + 1;
                    x = bounds.X + indent;
                    remainingWidth = bounds.Width - indent;
                    // The wrap that passes the bottom has already been counted before the loop
                    // stops.
                    if (y > bounds.Bottom)
                    {
                        break;
                    }
                }
                for (int i = 0; i < word.Length; ++i)
                {
                    x++;
                    remainingWidth--;
                }
                // do logic for spaces after the word
                if (remainingWidth > 0)
                {
                    x++;
                    remainingWidth--;
                }
            }
            return linesUsed;
        }

        /// <summary>
        /// Prints the given string with '{[]}' tags encasing the characters to be highlighted
        /// with the given highLightColor
        /// </summary>
        public DALROVIKString Print(DALROVIKRect bounds, string text, DALROVIKColor color, DALROVIKColor highlightColor, DALROVIKColor backColor, int indent, out int linesUsed)
        {
            int x = bounds.X;
            int y = bounds.Y;
            int remainingWidth = 0;
            int charsToPrint = 0;
            linesUsed = 1;
            string glyph = " ";
            DALROVIKChar c;
            DALROVIKString results = new DALROVIKString();
            bool isStart = false;
            bool isEnd = false;
            bool print = false;

            String[] words = text.Split(' ');

            charsToPrint = words.Length;
            string wordPrint = "";
            remainingWidth = bounds.Width;
            foreach (string word in words)
            {
                // remove highlight tags
                wordPrint = word.Replace("{[", "");
                wordPrint = wordPrint.Replace("]}", "");

                // The width check uses the word with tags removed, since tag characters take no
                // columns.
                if (wordPrint.Length > remainingWidth)
                {
                    // we're at the end of the line, wrap it
                    y++;
                    linesUsed = linesUsed + 1;
                    // Lines after the first start indent columns in and have that much less room.
                    x = bounds.X + indent;
                    remainingWidth = bounds.Width - indent;
                    if (y > bounds.Bottom)
                    {
                        break;
                    }
                }
                // Highlight state lives outside this word loop, so a {[ ... ]} span can cover
                // several words. In "the {[red door]} opens", "red" and "door" get highlightColor,
                // and the space between them still uses color.
                for (int i = 0; i < word.Length; ++i)
                {
                    // Each two-character tag is consumed one character per step: the first
                    // character arms a flag, the second switches print on or off, and neither is
                    // drawn or moves x.
                    if (print && word[i] == ']' && (i + 1 < word.Length) && word[i + 1] == '}')
                    {
                        isEnd = true;
                    }
                    else if (isEnd && word[i] == '}')
                    {
                        isEnd = false;
                        print = false;
                    }
                    else if (word[i] == '{' && (i + 1 < word.Length) && word[i + 1] == '[')
                    {
                        isStart = true;
                    }
                    else if (isStart && word[i] == '[')
                    {
                        isStart = false;
                        print = true;
                    }
                    else
                    {
                        if (Glyphs.TryGetValue(word[i].ToString(), out glyph))
                        {
                            int glyphId = LoadedData.Glyphs[glyph].Id;
                            if (print)
                            {
                                c = new DALROVIKChar(x, y, glyph,
                                highlightColor, backColor, word[i].ToString());
                            }
                            else
                            {
                                c = new DALROVIKChar(x, y, glyph,
                                    color, backColor, word[i].ToString());
                            }
                        }
                        else
                        {
                            c = new DALROVIKChar(x, y, DefaultGlyph,
                                color, backColor, "?");
                        }
                        results.Characters.Add(c);
                        x++;
                        remainingWidth--;
                    }
                }
                // A space is emitted only between words and only if room is left; it always uses
                // the base colour.
                charsToPrint--;
                // do logic for spaces after the word
                if (charsToPrint > 0 && remainingWidth > 0)
                {
                    if (Glyphs.TryGetValue(" ", out glyph))
                    {
                        int glyphId = LoadedData.Glyphs[glyph].Id;
                        c = new DALROVIKChar(x, y, glyph,
                            color, backColor, " ");
                        results.Characters.Add(c);
                    }
                    x++;
                    remainingWidth--;
                }
            }
            return results;
        }

        /// <summary>
        /// PrintLine and PrintLines move between Normal, HighlighColor (reading a colour tag) and
        /// Highlight (drawing in the tag's colours).
        /// </summary>
        enum ParserState{
            Normal,
            HighlightTagStart,
            HighlighColor,
            BackColor,
            Highlight,
            HighlightEndTag
        };

        /// <summary>
        /// Parses each string in text as one row starting at (x, y) and appends one DALROVIKString per
        /// row to the caller's list. maxHeight caps the number of rows, and maxWidth caps curX, an
        /// absolute column. Spaces advance the column without adding a character. A highlight left
        /// open at the end of a row goes on into the next row, up to its "{#}".
        /// </summary>
        public void PrintLines(int x, int y, List<string> text, DALROVIKColor color, DALROVIKColor backColor, List<DALROVIKString> strings, int maxHeight=int.MaxValue, int maxWidth=int.MaxValue)
        {
            string glyph = " ";
            DALROVIKChar c;
            DALROVIKString result;
            string realColor = color.ToHex();
            string realBackColor = backColor.ToHex();
            ParserState state = ParserState.Normal;
            List<string> lines = new List<string>();
            lines.AddRange(text);
            string line = "";
            int height = 0;
            int curX = x;
            int curY = y;
            while (lines.Count > 0 && height < maxHeight)
            {
                result = new DALROVIKString();
                line = lines[0];
                curX = x;
                if (state != ParserState.Highlight)
                    state = ParserState.Normal;
                while (line.Length > 0 && curX < maxWidth)
                {
                    switch (state)
                    {
                        // Example: after "{" is dropped, "#ff0000|#000000}abc{#}" sets the
                        // foreground to "#ff0000", skips the '|' separator, sets the background to
                        // "#000000", drops everything up to and including '}', and draws "abc" in
                        // Highlight.
                        case ParserState.HighlighColor:
                            if (line[0] == '#')
                            {
                                realColor = line.Substring(0, Math.Min(7, line.Length));
                                line = line.Substring(realColor.Length);
                                while(line.Length > 0 && line[0] == '|')
                                {
                                    line = line.Substring(1);
                                }
                                if (line.Length > 0 && line[0] == '#')
                                {
                                    realBackColor = line.Substring(0, Math.Min(7, line.Length));
                                    line = line.Substring(realBackColor.Length);
                                }
                                while (line.Length > 0 && line[0] != '}')
                                {
                                    line = line.Substring(1);
                                }
                                if (line.Length > 0)
                                {
                                    line = line.Substring(1);
                                    state = ParserState.Highlight;
                                }
                            }
                            break;
                        case ParserState.Normal:
                        case ParserState.Highlight:
                            // "{#}" ends a highlight and restores the base colours, and is dropped
                            // outside one; a "{#" in Normal state drops only the '{' and leaves the
                            // '#' for the HighlighColor branch to read.
                            if (line[0] == '{' && line.Length > 1 && line[1] == '#' && line.Length > 2 && line[2] == '}')
                            {
                                state = ParserState.Normal;
                                line = line.Substring(3);
                                realColor = color.ToHex();
                                realBackColor = backColor.ToHex();
                            }
                            else if (state == ParserState.Normal && line[0] == '{' && line.Length > 1 && line[1] == '#')
                            {
                                state = ParserState.HighlighColor;
                                line = line.Substring(1);
                            }
                            if (line.Length > 0)
                            {
                                if (state == ParserState.Normal || state == ParserState.Highlight)
                                {
                                    switch (line[0].ToString())
                                    {
                                        case " ":
                                            break;
                                        default:
                                            // draw to spot
                                            if (Glyphs.TryGetValue(line[0].ToString(), out glyph))
                                            {
                                                int glyphId = LoadedData.Glyphs[glyph].Id;
                                                c = new DALROVIKChar(curX, curY, glyph,
                                                    new DALROVIKColor(realColor), new DALROVIKColor(realBackColor), line[0].ToString());
                                            }
                                            else
                                            {
                                                c = new DALROVIKChar(curX, curY, DefaultGlyph,
                                                    new DALROVIKColor(realColor), new DALROVIKColor(realBackColor), "?");
                                            }

                                            result.Characters.Add(c);
                                            break;
                                    }
                                    curX++;
                                    line = line.Substring(1);
                                }
                            }
                            break;
                    }
                }
                lines.RemoveAt(0);
                height++;
                curY++;
                strings.Add(result);
            }
        }

        /// <summary>
        /// Same tag handling as PrintLines for a single row with no width limit, except that spaces
        /// are looked up in Glyphs and drawn like any other character.
        /// </summary>
        public DALROVIKString PrintLine(int x, int y, string text, DALROVIKColor color, DALROVIKColor backColor)
        {
            int curX = x;
            int curY = y;
            string glyph = " ";
            DALROVIKChar c;
            DALROVIKString result = new DALROVIKString();
            string realColor = color.ToHex();
            string realBackColor = backColor.ToHex();
            ParserState state = ParserState.Normal;
            string line = text;
            while (line.Length > 0)
            {
                switch (state)
                {
                    case ParserState.HighlighColor:
                        if (line[0] == '#')
                        {
                            realColor = line.Substring(0, Math.Min(7, line.Length));
                            line = line.Substring(realColor.Length);
                            while (line.Length > 0 && line[0] == '|')
                            {
                                line = line.Substring(1);
                            }
                            if (line.Length > 0 && line[0] == '#')
                            {
                                realBackColor = line.Substring(0, Math.Min(7, line.Length));
                                line = line.Substring(realBackColor.Length);
                            }
                            while (line.Length > 0 && line[0] != '}')
                            {
                                line = line.Substring(1);
                            }
                            if (line.Length > 0)
                            {
                                line = line.Substring(1);
                                state = ParserState.Highlight;
                            }
                        }
                        break;
                    case ParserState.Normal:
                    case ParserState.Highlight:
                        if (line[0] == '{' && line.Length > 1 && line[1] == '#' && line.Length > 2 && line[2] == '}')
                        {
                            state = ParserState.Normal;
                            line = line.Substring(3);
                            realColor = color.ToHex();
                            realBackColor = backColor.ToHex();
                        }
                        else if (state == ParserState.Normal && line[0] == '{' && line.Length > 1 && line[1] == '#')
                        {
                            state = ParserState.HighlighColor;
                            line = line.Substring(1);
                        }
                        if (line.Length > 0)
                        {
                            if (state == ParserState.Normal || state == ParserState.Highlight)
                            {
                                // draw to spot
                                if (Glyphs.TryGetValue(line[0].ToString(), out glyph))
                                {
                                    int glyphId = LoadedData.Glyphs[glyph].Id;
                                    c = new DALROVIKChar(curX, curY, glyph,
                                        new DALROVIKColor(realColor), new DALROVIKColor(realBackColor), line[0].ToString());
                                }
                                else
                                {
                                    c = new DALROVIKChar(curX, curY, DefaultGlyph,
                                        new DALROVIKColor(realColor), new DALROVIKColor(realBackColor), "?");
                                }

                                result.Characters.Add(c);
                                curX++;
                                line = line.Substring(1);
                            }
                        }
                        break;
                }
            }
            return result;
        }
    }
}
