/*
 * Settings file round trip, the shipped game data as DALROVIKEngine.Init loads it, and cloned
 * definitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.GameData.Sprites;
using DALROVIK.Util;
using Xunit;

namespace DALROVIK.Tests
{
    public class DataTests
    {
        [Fact]
        public void LoadSettingsWritesAMissingConfigAndReadsBackWhatSaveSettingsWrote()
        {
            // A fresh temporary folder for each run keeps an old config.xml from being read. The
            // folder ends with a separator because the settings join paths with +.
            string root = Path.Combine(Path.GetTempPath(), "dalrovik-settings-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            DALROVIKSettings settings = new DALROVIKSettings(root, root + "docs" + Path.DirectorySeparatorChar);
            // The first load in an empty folder writes config.xml, asserted on the next line.
            settings.LoadSettings();
            Assert.True(File.Exists(root + "config.xml"));
            // The default atlas path is expected with backslashes, exactly as the settings build
            // it, on every platform.
            Assert.Equal(root + "Data\\default\\cp437_m_16.png", settings.TextureAtlasPath);

            settings.PlayMusic = true;
            settings.ScreenTileWidth = 60;
            settings.SaveSettings();
            // A new instance reads the file back, so the values must come from disk rather than
            // from the first object.
            DALROVIKSettings reread = new DALROVIKSettings(root, root + "docs" + Path.DirectorySeparatorChar);
            reread.LoadSettings();

            Assert.True(reread.PlayMusic);
            Assert.Equal(60, reread.ScreenTileWidth);
            Assert.Equal(root + "Data\\default\\cp437_m_16.png", reread.TextureAtlasPath);
        }

        [Fact]
        public void ShippedDataResolvesGlyphNamesToTheirTilesetIndex()
        {
            // Loads the shipped game data so the glyph tables and font exist.
            TestSupport.Init();

            Assert.Equal(0xB1, LoadedData.Glyphs["SHADE_50"].Id);
            Assert.Equal(0xCE, LoadedData.Glyphs["WALL_1111"].Id);
        }

        [Fact]
        public void PrintLinesColoursTheTextInsideAColourTag()
        {
            TestSupport.Init();
            List<DALROVIKString> rows = new List<DALROVIKString>();

            // "{fore|back}" colours b only, and the tags take no cells, so the row has three
            // characters and c sits at x 2 in the default White.
            LoadedData.Font.PrintLines(0, 0, new List<string> { "a{#FF0000|#0000FF}b{#}c" }, DALROVIKColor.White, DALROVIKColor.Black, rows);

            List<DALROVIKChar> chars = rows[0].Characters;
            Assert.Equal(3, chars.Count);
            Assert.Equal(new DALROVIKColor("#FF0000"), chars[1].ForeColor);
            Assert.Equal(new DALROVIKColor("#0000FF"), chars[1].BackColor);
            Assert.Equal(2, chars[2].X);
            Assert.Equal(DALROVIKColor.White, chars[2].ForeColor);

            // A colour left open at a row's end goes on into the next row, up to its closing tag.
            rows.Clear();
            // A colour tag left open at the end of the first row carries over to the first
            // character of the second row, until the closing tag.
            LoadedData.Font.PrintLines(0, 0, new List<string> { "a{#FF0000}b", "c{#}d" }, DALROVIKColor.White, DALROVIKColor.Black, rows);
            Assert.Equal(new DALROVIKColor("#FF0000"), rows[1].Characters[0].ForeColor);
            Assert.Equal(DALROVIKColor.White, rows[1].Characters[1].ForeColor);
        }

        [Fact]
        public void AClonedDefinitionKeepsItsIdTypeDeadFrameAndScanTexts()
        {
            DALROVIKStructureDefinition wall = new DALROVIKStructureDefinition { Id = "WALL", ObjectType = DALROVIKObjectType.STRUCTURE, AlwaysVisible = true,
                DeadFrame = new DALROVIKSpriteFrame("#", "#FFFFFFFF", "#FF000000"), ScannedName = "rock", ScannedDescription = "solid" };
            // The sprite shares the wall's DeadFrame, and its Clone returns DALROVIKObject with no
            // cast.
            DALROVIKObject sprite = new DALROVIKObject { Id = "CURSOR", ObjectType = DALROVIKObjectType.ITEM, DeadFrame = wall.DeadFrame, ScannedName = "x", ScannedDescription = "y" };

            DALROVIKGameObject wallCopy = (DALROVIKGameObject)wall.Clone();
            DALROVIKObject spriteCopy = sprite.Clone();

            // Comparing the fields as one array reports every mismatched field in a single
            // failure.
            Assert.Equal(new object[] { "WALL", DALROVIKObjectType.STRUCTURE, true, "#", "rock", "solid" },
                new object[] { wallCopy.Id, wallCopy.ObjectType, wallCopy.AlwaysVisible, wallCopy.DeadFrame.Glyph, wallCopy.ScannedName, wallCopy.ScannedDescription });
            Assert.Equal(new object[] { "CURSOR", DALROVIKObjectType.ITEM, "#", "x", "y" },
                new object[] { spriteCopy.Id, spriteCopy.ObjectType, spriteCopy.DeadFrame.Glyph, spriteCopy.ScannedName, spriteCopy.ScannedDescription });
        }
    }
}
