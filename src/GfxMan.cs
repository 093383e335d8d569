/*
 * Draws in a fixed 852x480 virtual space: LoadContent gives the loaded effect an orthographic
 * projection over that area widened by 5% on each side, and DrawText applies the same inset to
 * SpriteBatch text before scaling it to the backbuffer. Quads are drawn at once. Polylines from
 * DrawLineConnected are written as one triangle strip into a 1024-vertex buffer, with degenerate
 * vertices between polylines, and reach the device only when a new polyline does not fit or
 * FlushBatchDrawing runs, so a quad drawn while lines are queued is sent before them. LoadContent
 * must run before any drawing, because the effect, vertex declaration and sprite batch are made
 * there.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace HotPotato
{
    class GfxMan
    {
        const float safePercent = .05f;
        private const int sBatchVertListSize = 1024;

        private Effect mBasicEffect;
        private VertexDeclaration mQuadVertexDecl, mBasicVertexDecl;
        private Vector2 mScreenResolution;

        /// <summary>
        /// Shared strip buffer; mBatchVertOffset counts its used vertices and is also the next
        /// write index.
        /// </summary>
        private VertexPositionColor[] mBatchVertList;
        private int mBatchVertOffset;

        private SpriteFont mFont;
        private SpriteBatch mSpriteBatch;

        private GraphicsDeviceManager mGraphicsMan;

        public GfxMan(GraphicsDeviceManager graphicsMan)
        {
            mGraphicsMan = graphicsMan;
            // The virtual resolution stays 852x480 whatever the backbuffer size is; DrawText
            // scales from it to real pixels.
            mScreenResolution = new Vector2(852,480);
            mBatchVertList = new VertexPositionColor[sBatchVertListSize];
            mBatchVertOffset = 0;


        }

        public void LoadContent(ContentManager content)
        {
            // With the 5% margin the projection spans x -42.6 to 894.6 and y -24 to 504; passing
            // yBottom as bottom and yTop as top makes y grow downward as on screen.
            float xLeft = -mScreenResolution.X * safePercent;
            float xRight = mScreenResolution.X + mScreenResolution.X * safePercent;
            float yTop = -mScreenResolution.Y * safePercent;
            float yBottom = mScreenResolution.Y + mScreenResolution.Y * safePercent;

            mQuadVertexDecl = new VertexDeclaration(mGraphicsMan.GraphicsDevice, VertexPositionColor.VertexElements);
            mBasicVertexDecl = new VertexDeclaration(mGraphicsMan.GraphicsDevice, VertexPositionColor.VertexElements);

            mBasicEffect = content.Load<Effect>("TransformEffect");
            mBasicEffect.Parameters["Projection"].SetValue(Matrix.CreateOrthographicOffCenter(xLeft, xRight, yBottom, yTop, 0, 700));

            mBasicEffect.CurrentTechnique = mBasicEffect.Techniques["Technique1"];
            mSpriteBatch = new SpriteBatch(mGraphicsMan.GraphicsDevice);
            mFont = content.Load<SpriteFont>("Linds");
        }

        /// <summary>
        /// Draws unroll = depth*5 + 1 stacked black copies, each stepping up by scale, then the
        /// colour text above them; depth 1.2 gives 7 shadow layers. Shadow alpha splits the text
        /// alpha across the layers.
        /// </summary>
        public void DrawText(string text, Vector2 position, Color color, float scale, float depth,bool center)
        {
            // With depth 1.2 and scale 0.3 the shadows start at position.Y - 7 and rise 0.3 per
            // layer to - 8.8, and the colour text lands at position.Y - 9.1; with alpha 255 each
            // shadow gets about 0.14 alpha. Every layer is a separate DrawText call with its own
            // sprite batch.
            int unroll = (int)(depth * 5) + 1;

            Vector2 layerPosition = position;
            layerPosition.Y -= unroll;
            float shadowAlpha = color.A / (float)unroll / 255f;

            for (int idx = 0; idx < unroll; idx++)
            {
                Color texShadow = new Color(0, 0, 0, shadowAlpha);
                DrawText(text, layerPosition, texShadow, scale,center);
                layerPosition.Y -= scale;
            }

            DrawText(text, layerPosition, color, scale,center);
            
        }

        public void DrawText(string text, Vector2 position, Color color, float scale,bool center)
        {

            float viewportWidth = mGraphicsMan.GraphicsDevice.PresentationParameters.BackBufferWidth;
            float viewportHeight = mGraphicsMan.GraphicsDevice.PresentationParameters.BackBufferHeight;

            // Backbuffer-to-virtual ratios; a 1280x720 backbuffer gives about 1.502 and 1.5.
            float textWidthScale = viewportWidth / mScreenResolution.X;
            float textHeightScale = viewportHeight / mScreenResolution.Y;

            mSpriteBatch.Begin();

            /////FLOAT IN CENTER/////
            Vector2 centerScreen = new Vector2(mScreenResolution.X / 2, mScreenResolution.Y / 2);
            // Shrinks positions toward the centre by the projection's 1 / (1 + 2 * safePercent)
            // to match its inset, then maps virtual 852x480 units to backbuffer pixels.
            position -= centerScreen;
            position *= 1.0f / (1.0f + 2.0f * safePercent);
            position += centerScreen;
            // Text size shrinks by 0.95 * 0.55 = 0.5225 before the ratios apply, so a requested
            // scale of 0.3 becomes about 0.157.
            const float scalePreScale = 0.55f;
            scale *= 0.95f;
            scale *= scalePreScale;
            ////////////////////////

            Vector2 textScale = new Vector2(scale * textWidthScale, scale * textHeightScale);

            // Example: virtual x 0 becomes about 38.7 after the inset, then about 58 pixels on a
            // 1280-wide backbuffer.
            position.X *= textWidthScale;
            position.Y *= textHeightScale;


            Vector2 textOrigin = new Vector2(0, 0);

            if (center == true)
            {
                // MeasureString works in unscaled font units and the origin is applied before
                // scaling, so half the measured size puts the text's centre on position.
                textOrigin = mFont.MeasureString(text) / 2;
            }
            mSpriteBatch.DrawString(mFont, text, position, color, 0, textOrigin, textScale, SpriteEffects.None, 0.5f);
            mSpriteBatch.End();

        }

        /// <summary>
        /// Corners go start, (end.X, start.Y), (start.X, end.Y), end, so a two-triangle strip fills
        /// the axis-aligned rectangle; culling is off because the winding depends on which corner
        /// start is.
        /// </summary>
        public void DrawQuad(Vector2 start, Vector2 end, Color color)
        {
            //Create the four verts
            VertexPositionColor vert1 = new VertexPositionColor();
            VertexPositionColor vert2 = new VertexPositionColor();
            VertexPositionColor vert3 = new VertexPositionColor();
            VertexPositionColor vert4 = new VertexPositionColor();

            vert1.Position.X = start.X;
            vert1.Position.Y = start.Y;
            vert1.Position.Z = 0;
            vert1.Color = color;

            vert2.Position.X = end.X;
            vert2.Position.Y = start.Y;
            vert2.Position.Z = 0;
            vert2.Color = color;

            vert3.Position.X = start.X;
            vert3.Position.Y = end.Y;
            vert3.Position.Z = 0;
            vert3.Color = color;

            vert4.Position.X = end.X;
            vert4.Position.Y = end.Y;
            vert4.Position.Z = 0;
            vert4.Color = color;

            mBasicEffect.Begin();
            mGraphicsMan.GraphicsDevice.VertexDeclaration = mBasicVertexDecl;
            VertexPositionColor[] quadVList = new VertexPositionColor[4] { vert1, vert2, vert3, vert4 };
            foreach (EffectPass pass in mBasicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Color.A is a byte: blending is enabled for any colour that is not opaque.
                if (color.A != 255)
                {
                    mGraphicsMan.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                }

               
                GraphicsDevice device = mGraphicsMan.GraphicsDevice;
                device.RenderState.CullMode = CullMode.None;
                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, quadVList, 0, 2);

                pass.End();
            }

            mBasicEffect.End();
        }

        /// <summary>
        /// Draws whatever DrawLineConnected has queued and empties the buffer; without this call,
        /// queued lines are drawn only when a later polyline does not fit.
        /// </summary>
        public void FlushBatchDrawing()
        {
            //Draw if we've stored up verts.
            if (mBatchVertOffset > 0)
            {
                DrawLineBatch();
                mBatchVertOffset = 0;
            }
        }

        public void DrawLineConnected(List<Vector2> points, float width, Color color)
        {
            // Reserves two vertices per point plus two for the join: n points need 2n strip
            // vertices, and a polyline appended after another adds the copied previous vertex here
            // plus a repeated first vertex inside LineConnected. Example: 6 points reserve 14.
            int nVerts = LineConnected.CalcLineVertexCount(points.Count) + 2;


            bool firstDegenerate = false;

            //Flush our batching of lines when theres not enough room to fit this point set.
            if (nVerts + mBatchVertOffset > mBatchVertList.Length)
            {
                // After a flush the new polyline starts a fresh strip, so no degenerate join is
                // written.
                DrawLineBatch();
                mBatchVertOffset = 0;
            }
            else if (mBatchVertOffset > 0)
            {
                //Draw the first degenerate.
                mBatchVertList[mBatchVertOffset] = mBatchVertList[mBatchVertOffset - 1];
                // Repeating the previous strip's last vertex and then the new strip's first vertex
                // makes zero-area triangles that link separate polylines into one strip.
                mBatchVertOffset++;
                firstDegenerate = true;
            }

            //LineConnect our points.
            LineConnected connect = new LineConnected(mBatchVertList, mBatchVertOffset, points.Count, color, width, firstDegenerate);

            for (int idx = 0; idx < points.Count; idx++)
            {
                connect.AddSegment(points[idx]);
            }

            // LineConnected reports every vertex it wrote, its leading duplicate included, so the
            // offset ends just past this polyline.
            mBatchVertOffset += connect.GetVertexCount();
        }

        private void DrawLineBatch()
        {
            int nVerts = mBatchVertOffset;

            // A triangle strip of n vertices forms n - 2 triangles; at least 4 vertices, one full
            // segment, are needed before anything is drawn.
            int primCount = nVerts - 2;

            mBasicEffect.Begin();
            mGraphicsMan.GraphicsDevice.VertexDeclaration = mBasicVertexDecl;
            foreach (EffectPass pass in mBasicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                mGraphicsMan.GraphicsDevice.RenderState.AlphaBlendEnable = true;

                if (nVerts >= 4)
                {
                    GraphicsDevice device = mGraphicsMan.GraphicsDevice;
                    // Culling is off so the winding flips at degenerate joins and between segments
                    // do not hide triangles.
                    device.RenderState.CullMode = CullMode.None;
                    device.DrawUserPrimitives(PrimitiveType.TriangleStrip, mBatchVertList, 0, primCount);
                }

                pass.End();
            }

            mBasicEffect.End();
        }

        public Vector2 GetScreenResolution()
        {
            return mScreenResolution;
        }
        public GraphicsDeviceManager GraphicsDeviceManager
        {
            get { return mGraphicsMan; }
            set { mGraphicsMan = value; }
        }
    }
}
