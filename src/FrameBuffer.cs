/*
 * Keeps a 640×480 array of packed 32-bit pixels in memory and lets callers fill it with one color
 * or draw lines into it. DrawBuffer then copies the array into a texture of the same size and
 * stretches it over the viewport. Drawing calls only reach the screen when DrawBuffer runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace HotPotato
{
    class FrameBuffer
    {
        GraphicsDeviceManager mGraphics;
        SpriteBatch mSpriteBatch;

        Texture2D mBGTexture;
        /// <summary>
        /// Row-major pixel store: pixel (x, y) is at index y * mScreenWidth + x, so (3, 2) is at 2
        /// * 640 + 3 = 1283.
        /// </summary>
        uint[] mPixelData;

        int mScreenWidth;
        int mScreenHeight;

        public FrameBuffer(GraphicsDeviceManager graphics)
        {
            mGraphics = graphics;

            mScreenWidth = 640;
            mScreenHeight = 480;

            mSpriteBatch = new SpriteBatch(mGraphics.GraphicsDevice);
            mBGTexture = new Texture2D(mGraphics.GraphicsDevice, mScreenWidth, mScreenHeight, 1, TextureUsage.None, SurfaceFormat.Color);

            mPixelData = new uint[mScreenWidth * mScreenHeight];
        }

        public void Clear(uint color)
        {
            for (int i = 0; i < mScreenWidth * mScreenHeight; i++)
            {
                mPixelData[i] = color;
            }
        }

        /// <summary>
        /// Packs alpha into the top byte and blue into the lowest, so (255, 255, 0, 0) gives
        /// 0xFFFF0000. Channels are not masked, so values above 255 spill into the next byte.
        /// </summary>
        uint ToColor(int a, int r, int g, int b)
        {
            return (uint)((a << 24) | (r << 16) | (g << 8) | (b));
        }

        public void DrawLine(int x1, int y1, int x2, int y2, uint color)
        {
            // A line with any endpoint outside 0..width or 0..height is dropped whole rather than
            // clipped.
            if (x1<0 || x1> mScreenWidth)
                return;

            if (y1<0 || y1> mScreenHeight)
                return;

            if (x2<0 || x2> mScreenWidth)
                return;

            if (y2< 0 || y2 > mScreenHeight)
                return;


            int error = 0;
            int dx = x2 - x1;
            int dy = y2 - y1;
            int ix, iy, temp, loop;

            ix = 0;
            iy = 0;
            temp = 0;
            loop = 0;

            if (dx < 0)	//find out direction
            {
                ix = -1;
                dx = -dx;
            }
            else
            {
                ix = 1;
            }

            if (dy < 0)
            {
                iy = -1;
                dy = -dy;
            }
            else
            {
                iy = 1;
            }

            // Steep lines step y every iteration and step x when error reaches dy. Shallow lines
            // in the else branch do the reverse.
            if (dx < dy)
            {
                temp = dy;//slope > 1
                for (loop = 0; loop < temp; loop++)
                {
                    y1 += iy;
                    error += dx;

                    if (error >= dy)
                    {
                        x1 += ix;
                        error -= dy;
                    }

                    // The > 0 tests also leave row 0 and column 0 unwritten.
                    if (y1 < mScreenHeight && x1 < mScreenWidth
                        && y1 > 0 && x1 > 0)
                    {
                        mPixelData[y1 * mScreenWidth + x1] = color;	//draw dot at x,y
                    }
                }
            }
            else
            {
                // Example: (10,10) to (14,12) gives dx 4, dy 2 and four steps plotting (11,10),
                // (12,11), (13,11) and (14,12). The start pixel is not written because each step
                // moves before it plots.
                temp = dx;//slope < 1
                for (loop = 0; loop < temp; loop++)
                {
                    x1 += ix;
                    error += dy;

                    if (error >= dx)
                    {
                        y1 += iy;
                        error -= dx;
                    }

                    if (y1 < mScreenHeight && x1 < mScreenWidth
                        && y1 > 0 && x1 > 0)
                    {
                        mPixelData[y1 * mScreenWidth + x1] = color;	//draw dot at x,y
                    }
                }
            }
        }

        /// <summary>
        /// Uploads the whole array, clears the back buffer to magenta, then draws the texture over
        /// the current viewport, tinted by World.GetLineColor().
        /// </summary>
        public void DrawBuffer()
        {
           // Set the data
           mBGTexture.SetData<uint>(mPixelData);

           mGraphics.GraphicsDevice.Clear(Color.Magenta);

            Viewport vp = mGraphics.GraphicsDevice.Viewport;

            Rectangle cDestRectangle = new Rectangle(vp.X, vp.Y, vp.Width, vp.Height);

            mSpriteBatch.Begin();
                mSpriteBatch.Draw(mBGTexture, cDestRectangle, World.GetLineColor());
            mSpriteBatch.End();

            // Unbinds the texture from slot 0 so the next frame's SetData does not act on a
            // texture still set on the device.
            mGraphics.GraphicsDevice.Textures[0] = null;
        }

        /// <summary>
        /// Setting this only changes the stored value: mPixelData and mBGTexture keep the size set
        /// in the constructor.
        /// </summary>
        public int ScreenWidth
        {
            get { return mScreenWidth; }
            set { mScreenWidth = value; }
        }

        public int ScreenHeight
        {
            get { return mScreenHeight; }
            set { mScreenHeight = value; }
        }
    }
}
