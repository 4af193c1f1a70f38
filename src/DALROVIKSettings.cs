/*
 * Holds the game's paths, tile and screen sizes, shader files and audio switches, and keeps them
 * in step with an XML config file in the root folder. The constructor builds the fixed paths and
 * creates the document and data folders. LoadSettings then reads the file, or writes one from the
 * current defaults if it is missing. SaveSettings rewrites only the game-data, screen and audio
 * values. Paths are joined with backslashes, so every folder path ends in one.
 */
using System;
using System.Xml;
using System.IO;

namespace DALROVIK
{
    public class DALROVIKSettings
    {
        public string RootPath;

        public string DocPath;

        public string SavePath;

        public string DataPath;

        public string FileSettings;

        public string ActiveGameData;

        public string TextureAtlasPath;

        public int TileWidth = 16;

        public int TileHeight = 16;

        public string TileFile = "cp437_m_16.png";

        public int ScreenY = 10;

        public int ScreenX = 10;

        // the size in tiles for the standard screenm regardless of the resolution window
        public int ScreenTileWidth = 50;

        /// <summary>
        /// Pixel size of the standard screen. With the defaults, 50 tiles times 16 pixels gives 800
        /// wide and 40 times 16 gives 640 high.
        /// </summary>
        public int ScreenPixelWidth { get { return ScreenTileWidth * TileWidth; } }

        // the size in tiles for the standard screenm regardless of the resolution window
        public int ScreenTileHeight = 40;

        public int ScreenPixelHeight { get { return ScreenTileHeight * TileHeight; } }

        public int MapCellWidth = 24;

        public int MapCellHeight = 24;

        public int MapChunkCellSize = 3;

        /// <summary>
        /// A chunk is MapChunkCellSize cells across, so with the defaults 24 times 3 gives 72 tiles
        /// per side of a chunk.
        /// </summary>
        public int MapChunkTileWidth { get { return MapCellWidth * MapChunkCellSize; } }

        public int MapChunkTileHeight { get { return MapCellHeight * MapChunkCellSize; } }

        public bool PlaySound;

        public bool PlayMusic;

        public string VertexShaderFile;

        public string FragmentShaderFile;

        /// <summary>
        /// Depends on ActiveGameData, so its value changes once LoadSettings reads GameDataFolder.
        /// With "default" it is DataPath + "default\", and CurrentDataFile is that path plus
        /// "default.xml".
        /// </summary>
        public string CurrentDataPath { get { return DataPath + ActiveGameData + "\\"; } }

        public string CurrentDataFile { get { return CurrentDataPath + ActiveGameData + ".xml"; } }

        public string CurrentAudioPath { get { return (DataPath + "Audio\\"); } }

        public DALROVIKSettings(string baseDirectory, string docsDictory)
        {
            RootPath = baseDirectory;
            DocPath = docsDictory;
            // Both base paths must end in a separator, because subfolder names are appended
            // directly to them.
            SavePath = DocPath + "Save\\";
            DataPath = RootPath + "Data\\";

            FileSettings = RootPath + "config.xml";

            ActiveGameData = "default";
            // The active data folder is created at the end of LoadSettings, because its name may
            // still change when the file is read.
            CheckDirectory(DocPath);
            CheckDirectory(DataPath);
        }

        public void CheckDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void LoadSettings()
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver set, loading does not fetch external DTDs or entities that the file
            // refers to.
            xDoc.XmlResolver = null;

            // A missing file is not an error: the else branch writes the current defaults to disk
            // instead.
            if (File.Exists(FileSettings))
            {
                xDoc.Load(FileSettings);
                XmlNode rootNode = xDoc.DocumentElement;
                XmlNode section = rootNode.SelectSingleNode("GameData");
                if (section != null)
                {
                    XmlNode tmpNode = section.SelectSingleNode("GameDataFolder");
                    if (tmpNode != null)
                    {
                        ActiveGameData = tmpNode.InnerText;
                    }

                    tmpNode = section.SelectSingleNode("TileFile");
                    if (tmpNode != null)
                    {
                        TileFile = tmpNode.InnerText;
                        if (tmpNode.Attributes["TileWidth"] != null)
                        {
                            // TryParse writes 0 when it fails, so the default of 16 is put back
                            // for an unreadable width. A missing attribute keeps the current
                            // value.
                            if (!int.TryParse(tmpNode.Attributes["TileWidth"].Value, out TileWidth))
                            {
                                TileWidth = 16;
                            }
                        }
                        if (tmpNode.Attributes["TileHeight"] != null)
                        {
                            if (!int.TryParse(tmpNode.Attributes["TileHeight"].Value, out TileHeight))
                            {
                                TileHeight = 16;
                            }
                        }
                    }
                }

                section = rootNode.SelectSingleNode("Screen");
                if (section != null)
                {
                    XmlNode tmpNode = section.SelectSingleNode("ScreenWidth");
                    if (tmpNode != null)
                    {
                        if (!int.TryParse(tmpNode.InnerText, out ScreenTileWidth))
                        {
                            ScreenTileWidth = 50;
                        }
                    }

                    tmpNode = section.SelectSingleNode("ScreenHeight");
                    if (tmpNode != null)
                    {
                        if (!int.TryParse(tmpNode.InnerText, out ScreenTileHeight))
                        {
                            ScreenTileHeight = 40;
                        }
                    }
                }

                // Shader file names are stored relative to the active data folder, which is why
                // GameData has to be read before this section.
                section = rootNode.SelectSingleNode("Shaders");
                if (section != null)
                {
                    XmlNode tmpNode = section.SelectSingleNode("VertexShader");
                    if (tmpNode != null)
                    {
                        VertexShaderFile = CurrentDataPath + tmpNode.InnerText;
                    }

                    tmpNode = section.SelectSingleNode("FragShader");
                    if (tmpNode != null)
                    {
                        FragmentShaderFile = CurrentDataPath + tmpNode.InnerText;
                    }
                }

                section = rootNode.SelectSingleNode("Audio");
                if (section != null)
                {
                    XmlNode tmpNode = section.SelectSingleNode("PlayMusic");
                    if (tmpNode != null)
                    {
                        // The comparison ignores case, so the "True" and "False" that
                        // bool.ToString writes in SaveSettings read back correctly. Any other text
                        // gives false.
                        PlayMusic = (tmpNode.InnerText.ToUpper() == "TRUE" ? true : false);
                    }

                    tmpNode = section.SelectSingleNode("PlaySound");
                    if (tmpNode != null)
                    {
                        PlaySound = (tmpNode.InnerText.ToUpper() == "TRUE" ? true : false);
                    }
                }
            }
            else
            {
                SaveSettings();
            }

            // Computed after GameData is read so that it points into the active data folder.
            TextureAtlasPath = CurrentDataPath + TileFile;

            // Runs on both branches, so the active data folder exists after every load.
            CheckDirectory(CurrentDataPath);
        }

        /// <summary>
        /// Loads an existing file and edits it in place, so elements this method does not write,
        /// such as TileFile and Shaders, survive a save. A missing file starts from an empty
        /// Settings root instead.
        /// </summary>
        public void SaveSettings()
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            XmlNode rootNode;
            if (!File.Exists(FileSettings))
            {
                rootNode = xDoc.CreateElement("Settings");
                xDoc.AppendChild(rootNode);
            }
            else
            {
                xDoc.Load(FileSettings);
                rootNode = xDoc.DocumentElement;
            }

            // Each section and value node is found or else created, so repeated saves update
            // elements without adding duplicates.
            XmlNode section = rootNode.SelectSingleNode("GameData");
            if (section == null)
            {
                section = xDoc.CreateElement("GameData");
                rootNode.AppendChild(section);
            }

            XmlNode tmpNode = section.SelectSingleNode("GameDataFolder");
            if (tmpNode != null)
            {
                tmpNode.InnerText = ActiveGameData;
            }
            else
            {
                tmpNode = xDoc.CreateElement("GameDataFolder");
                tmpNode.InnerText = ActiveGameData;
                section.AppendChild(tmpNode);
            }

            section = rootNode.SelectSingleNode("Screen");
            if (section == null)
            {
                section = xDoc.CreateElement("Screen");
                rootNode.AppendChild(section);
            }
            tmpNode = section.SelectSingleNode("ScreenWidth");
            if (tmpNode != null)
            {
                tmpNode.InnerText = ScreenTileWidth.ToString();
            }
            else
            {
                tmpNode = xDoc.CreateElement("ScreenWidth");
                tmpNode.InnerText = ScreenTileWidth.ToString();
                section.AppendChild(tmpNode);
            }

            tmpNode = section.SelectSingleNode("ScreenHeight");
            if (tmpNode != null)
            {
                tmpNode.InnerText = ScreenTileHeight.ToString();
            }
            else
            {
                tmpNode = xDoc.CreateElement("ScreenHeight");
                tmpNode.InnerText = ScreenTileHeight.ToString();
                section.AppendChild(tmpNode);
            }

            section = rootNode.SelectSingleNode("Audio");
            if (section == null)
            {
                section = xDoc.CreateElement("Audio");
                rootNode.AppendChild(section);
            }
            tmpNode = section.SelectSingleNode("PlayMusic");
            if (tmpNode != null)
            {
                tmpNode.InnerText = PlayMusic.ToString();
            }
            else
            {
                tmpNode = xDoc.CreateElement("PlayMusic");
                tmpNode.InnerText = PlayMusic.ToString();
                section.AppendChild(tmpNode);
            }

            tmpNode = section.SelectSingleNode("PlaySound");
            if (tmpNode != null)
            {
                tmpNode.InnerText = PlaySound.ToString();
            }
            else
            {
                tmpNode = xDoc.CreateElement("PlaySound");
                tmpNode.InnerText = PlaySound.ToString();
                section.AppendChild(tmpNode);
            }

            // Overwrites FileSettings, which needs the root folder to exist already.
            xDoc.Save(FileSettings);
        }
    }
}
