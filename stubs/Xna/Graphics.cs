// Stand-in for the XNA Framework 3.0's renderer. Nothing is drawn: after each frame the device
// prints "screen: [texture] ... text | text" when it differs from the last line printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum CullMode
    {
        None
    }

    public enum PrimitiveType
    {
        TriangleStrip
    }

    public enum SpriteEffects
    {
        None
    }

    public enum TextureUsage
    {
        None
    }

    public enum SurfaceFormat
    {
        Color
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Viewport(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public class RenderState
    {
        public CullMode CullMode { get; set; }
        public bool AlphaBlendEnable { get; set; }
    }

    public class TextureCollection
    {
        readonly Texture2D[] mTextures = new Texture2D[16];

        public Texture2D this[int index]
        {
            get { return mTextures[index]; }
            set { mTextures[index] = value; }
        }
    }

    public class GraphicsDevice
    {
        readonly List<string> mTextures = new List<string>();
        readonly List<string> mTexts = new List<string>();
        string mPrinted;

        public GraphicsDevice()
        {
            PresentationParameters = new PresentationParameters();
            RenderState = new RenderState();
            Textures = new TextureCollection();
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public TextureCollection Textures { get; private set; }
        public Viewport Viewport { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        /// <summary>
        /// Stand-in: the screen line of the last frame drawn.
        /// </summary>
        public string Screen { get; private set; }

        public void Clear(Color color)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
        {
        }

        internal void BeginFrame()
        {
            mTextures.Clear();
            mTexts.Clear();
        }

        internal void DrawTexture(Texture2D texture)
        {
            if (texture.Name != null && !mTextures.Contains(texture.Name))
            {
                mTextures.Add(texture.Name);
            }
        }

        internal void DrawText(string text)
        {
            if (!mTexts.Contains(text))
            {
                mTexts.Add(text);
            }
        }

        internal void EndFrame()
        {
            IEnumerable<string> shown = mTextures.Select(t => "[" + t + "]");
            if (mTexts.Count > 0)
            {
                shown = shown.Concat(new[] { string.Join(" | ", mTexts) });
            }
            Screen = "screen: " + string.Join(" ", shown);
            if (Screen != mPrinted)
            {
                mPrinted = Screen;
                Console.WriteLine(Screen);
            }
        }
    }

    public class Texture2D
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
        {
        }

        Texture2D(string assetName, string file)
        {
            Name = assetName;
        }

        public string Name { get; private set; }

        public void SetData<T>(T[] data)
        {
        }
    }

    /// <summary>
    /// Reads Size and Spacing from the .spritefont file: each character is half the size wide
    /// plus the spacing, and each line is the size high.
    /// </summary>
    public class SpriteFont
    {
        readonly float mSize;
        readonly float mSpacing;

        SpriteFont(string assetName, string file)
        {
            XElement asset = XDocument.Load(file).Root.Element("Asset");
            mSize = float.Parse(asset.Element("Size").Value, CultureInfo.InvariantCulture);
            mSpacing = float.Parse(asset.Element("Spacing").Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Every character counts the same here, while XNA sums each glyph's own width and kerning:
        /// "ab" in a font of size 14 and spacing 0 measures 2 × (7 + 0) = 14 wide and 1 × 14 = 14
        /// high.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * (mSize / 2 + mSpacing), lines.Length * mSize);
        }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice mDevice;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            mDevice = graphicsDevice;
        }

        /// <summary>
        /// Begin and End check nothing here, so Draw and DrawString also work outside a pair; XNA's
        /// SpriteBatch throws InvalidOperationException there.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            mDevice.DrawTexture(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0, new Vector2(), new Vector2(1, 1), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Only text that can be seen, with alpha and scale above zero, reaches the screen line.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (color.A > 0 && scale.X > 0 && scale.Y > 0)
            {
                mDevice.DrawText(text);
            }
        }
    }

    public struct VertexElement
    {
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        /// <summary>
        /// The two elements are empty here, while XNA's describe where the position and the color
        /// lie in each vertex.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[2];
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    public class EffectParameter
    {
        public void SetValue(Matrix value)
        {
        }
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectTechnique
    {
        public EffectTechnique()
        {
            Passes = new List<EffectPass>();
        }

        public List<EffectPass> Passes { get; private set; }
    }

    /// <summary>
    /// Items by name; a name the effect does not declare gives null.
    /// </summary>
    public class EffectCollection<T> where T : class
    {
        readonly Dictionary<string, T> mItems = new Dictionary<string, T>();

        public T this[string name]
        {
            get
            {
                T item;
                mItems.TryGetValue(name, out item);
                return item;
            }
        }

        internal void Add(string name, T item)
        {
            mItems[name] = item;
        }
    }

    /// <summary>
    /// Reads from the .fx file the top-level parameters and the techniques with their passes.
    /// </summary>
    public class Effect
    {
        Effect(string assetName, string file)
        {
            Parameters = new EffectCollection<EffectParameter>();
            Techniques = new EffectCollection<EffectTechnique>();
            EffectTechnique technique = null;
            foreach (string line in File.ReadAllLines(file))
            {
                // Only lines that open with a float, int, bool or texture type become parameters,
                // so "float4x4 View;" counts but an indented, uniform or sampler declaration does
                // not; XNA's Effect lists every parameter.
                Match parameter = Regex.Match(line, @"^(?:float|int|bool|texture)\w*\s+(\w+)\s*[;:=]");
                Match block = Regex.Match(line, @"^\s*(technique|pass)\s+(\w+)");
                if (parameter.Success)
                {
                    Parameters.Add(parameter.Groups[1].Value, new EffectParameter());
                }
                else if (block.Success && block.Groups[1].Value == "technique")
                {
                    technique = new EffectTechnique();
                    Techniques.Add(block.Groups[2].Value, technique);
                    CurrentTechnique = CurrentTechnique ?? technique;
                }
                else if (block.Success && technique != null)
                {
                    technique.Passes.Add(new EffectPass());
                }
            }
        }

        public EffectCollection<EffectParameter> Parameters { get; private set; }
        public EffectCollection<EffectTechnique> Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
