/*
 * Draws a console with fixed-function OpenGL: for every tile a quad in its background colour,
 * then the tile's glyph from the tileset, tinted with its foreground colour. A glyph name gives
 * its index in the tileset through LoadedData.Glyphs; cells run left to right, top to bottom.
 * When the settings name both shader files, the glyphs are drawn through that shader program.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using OpenTK.Graphics.OpenGL;
using DALROVIK.GameData;
using DALROVIK.Util;

namespace DALROVIK.Console
{
    /// <summary>
    /// Holds the tileset texture and the optional shader program. Dispose deletes both, so the
    /// renderer is built after the window and disposed before it, which is how Run's nested usings
    /// order it.
    /// </summary>
    public class DALROVIKRenderer : IDisposable
    {
        int texture;
        int program;
        int tileWidth;
        int tileHeight;
        /// <summary>
        /// Glyph cells per row and per column of the tileset, set by LoadTexture. Quad divides by
        /// these to find a glyph's texture cell.
        /// </summary>
        int columns;
        int rows;

        public DALROVIKRenderer(DALROVIKSettings settings)
        {
            tileWidth = settings.TileWidth;
            tileHeight = settings.TileHeight;
            // This has to come after the tile size is set, because LoadTexture divides the bitmap
            // size by it. A tile size of zero would throw.
            LoadTexture(settings.TextureAtlasPath);

            // With either shader file missing, program stays 0, and Draw and Dispose test for
            // that.
            if (settings.VertexShaderFile != null && settings.FragmentShaderFile != null)
            {
                program = GL.CreateProgram();
                GL.AttachShader(program, CompileShader(ShaderType.VertexShader, settings.VertexShaderFile));
                GL.AttachShader(program, CompileShader(ShaderType.FragmentShader, settings.FragmentShaderFile));
                GL.LinkProgram(program);
                int status;
                GL.GetProgram(program, GetProgramParameterName.LinkStatus, out status);
                if (status == 0)
                    throw new Exception("Shader link error: " + GL.GetProgramInfoLog(program));
            }
        }

        void LoadTexture(string path)
        {
            // System.Drawing does not map backslash paths, so the file is opened as a stream.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (Bitmap bitmap = new Bitmap(stream))
            {
                // Integer division: a 256×96 sheet of 16×16 tiles gives 16 columns and 6 rows.
                columns = bitmap.Width / tileWidth;
                rows = bitmap.Height / tileHeight;

                // Format32bppArgb sits in memory as B, G, R, A bytes, which is why the upload
                // below says Bgra.
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                texture = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, texture);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, data.Width, data.Height, 0,
                    OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                bitmap.UnlockBits(data);
                // Nearest filtering keeps glyph pixels sharp and keeps neighbouring glyphs from
                // bleeding in at cell edges.
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);
            }
        }

        static int CompileShader(ShaderType type, string path)
        {
            int shader = GL.CreateShader(type);
            GL.ShaderSource(shader, File.ReadAllText(path));
            GL.CompileShader(shader);
            int status;
            GL.GetShader(shader, ShaderParameter.CompileStatus, out status);
            if (status == 0)
                throw new Exception("Shader compile error in " + path + ": " + GL.GetShaderInfoLog(shader));
            return shader;
        }

        /// <summary>
        /// Draws the whole console over a window of the given pixel size.
        /// </summary>
        public void Draw(DALROVIKConsole console, int windowWidth, int windowHeight)
        {
            GL.Viewport(0, 0, windowWidth, windowHeight);
            GL.ClearColor(0.0f, 0.0f, 0.0f, 1.0f);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // One unit is one pixel of the console's own grid, with y growing downward from the
            // top. The grid is stretched over the whole viewport, whatever the window size.
            GL.Ortho(0, console.TilesWide * tileWidth, console.TilesHigh * tileHeight, 0, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            // Texturing is off, so these quads show plain colour. All backgrounds are drawn before
            // any glyph so the glyphs blend over them.
            GL.Disable(EnableCap.Texture2D);
            GL.Begin(PrimitiveType.Quads);
            for (int y = 0; y < console.TilesHigh; y++)
            {
                for (int x = 0; x < console.TilesWide; x++)
                {
                    SetColor(console[x, y].BackgroundColor);
                    Quad(x, y, -1);
                }
            }
            GL.End();

            GL.Enable(EnableCap.Texture2D);
            GL.BindTexture(TextureTarget.Texture2D, texture);
            // When program is 0, glyphs go through fixed-function texturing.
            if (program != 0)
                GL.UseProgram(program);
            GL.Begin(PrimitiveType.Quads);
            for (int y = 0; y < console.TilesHigh; y++)
            {
                for (int x = 0; x < console.TilesWide; x++)
                {
                    SetColor(console[x, y].ForegroundColor);
                    // The glyph name is looked up in the dictionary, so a name missing from
                    // LoadedData.Glyphs throws.
                    Quad(x, y, LoadedData.Glyphs[console[x, y].Glyph].Id);
                }
            }
            GL.End();
            // The program is unbound again so the next frame's background pass runs
            // fixed-function.
            if (program != 0)
                GL.UseProgram(0);
        }

        static void SetColor(DALROVIKColor color)
        {
            GL.Color4(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// One tile quad; with a glyph index of -1 it has no texture coordinates.
        /// </summary>
        void Quad(int x, int y, int glyph)
        {
            float u = 0, v = 0, du = 0, dv = 0;
            // Example: glyph 35 with 16 columns and 6 rows gives u = 3/16 and v = 2/6. Row 0 of
            // the uploaded bitmap is its top row, so v = 0 is the top of the sheet.
            if (glyph >= 0)
            {
                du = 1.0f / columns;
                dv = 1.0f / rows;
                u = (glyph % columns) * du;
                v = (glyph / columns) * dv;
            }
            int left = x * tileWidth;
            int top = y * tileHeight;

            // The corners go top-left, top-right, bottom-right, bottom-left, each paired with the
            // matching corner of the glyph cell. For -1 every coordinate is 0.
            GL.TexCoord2(u, v);
            GL.Vertex2(left, top);
            GL.TexCoord2(u + du, v);
            GL.Vertex2(left + tileWidth, top);
            GL.TexCoord2(u + du, v + dv);
            GL.Vertex2(left + tileWidth, top + tileHeight);
            GL.TexCoord2(u, v + dv);
            GL.Vertex2(left, top + tileHeight);
        }

        public void Dispose()
        {
            GL.DeleteTexture(texture);
            if (program != 0)
                GL.DeleteProgram(program);
        }
    }
}
