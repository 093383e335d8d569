/*
 * Turns a polyline into a triangle strip of the given width, written into a caller-owned vertex
 * array from a start index. AddSegment is called once per point: the first call only records the
 * point, and the next writes four vertices for the first segment, plus a leading duplicate when
 * the constructor asks for a degenerate start. Each later call writes just the far-end pair, so
 * every segment reuses the previous one's far pair as its near end. The caller advances its own
 * offset by GetVertexCount, or DrawBatch can draw the strip directly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using HotPotato;

namespace HotPotato
{
    class LineConnected
    {
        enum Style
        {
            Stroke = 0,
            Full = 1,
        };

        private bool mInitialPoint;
        private VertexPositionColor[] mVertList;
        private int mOffsetIdx;
        private bool mFirstDegenerate;
        private Color mColor;
        private Vector2 mPrevPoint;
        private float mWidth;
        private int mVertexCount;
        private int mPrimCount;

        public LineConnected(VertexPositionColor[] vertList, int offsetIdx, int nPoints, Color color, float width, bool firstDegenerate)
        {
            mVertList = vertList;
            mWidth = width;
            mVertexCount = 0;
            mPrimCount = 0;
            mInitialPoint = false;
            mOffsetIdx = offsetIdx;
            mFirstDegenerate = firstDegenerate;
            mColor = color;
        }

        /// <summary>
        /// Exact for two or more points without a degenerate: 4 vertices for the first segment and
        /// 2 for each further one give 2n.
        /// </summary>
        public static int CalcLineVertexCount(int nPoints)
        {
            return nPoints * 2;
        }

        public int GetVertexCount()
        {
            return mVertexCount;
        }

        public void AddSegment(Vector2 newPoint)
        {
            if (mInitialPoint == true)
            {
                AddVerts(mPrevPoint, newPoint);
            }
            else
            {
                mInitialPoint = true;
            }

            mPrevPoint = newPoint;
        }

        private void AddVerts(Vector2 pointA, Vector2 pointB)
        {
            float offset = mWidth * .5f;
            Vector2 diff = (pointB - pointA);

            //Get our 2 vertices perpendicular to <pointA, pointB>
            Vector2 p1, p2;
            GetPointOffset(pointA, pointB, offset, out p1, out p2);

            Vector2 p3 = p1 + diff;
            Vector2 p4 = p2 + diff;

            if (mVertexCount == 0)
            {
                if (mFirstDegenerate == true)
                {
                    AddVertUV(p1);
                }

                AddVertUV(p1);
                AddVertUV(p2);

                AddVertUV(p3);
                AddVertUV(p4);
            }
            else
            {
                AddVertUV(p3);
                AddVertUV(p4);
            }
        }

        private void AddVertUV(Vector2 position)
        {
            VertexPositionColor vert = new VertexPositionColor();

            vert.Position.X = position.X;
            vert.Position.Y = position.Y;
            vert.Position.Z = 0;
            vert.Color = mColor;

            int idx = mOffsetIdx + mVertexCount;
            mVertList[idx] = vert;
            mVertexCount++;
            mPrimCount++;
        }

        private void GetPointOffset(Vector2 pointA, Vector2 pointB, float offset, out Vector2 p1, out Vector2 p2)
        {
            Vector2 d = pointB - pointA;
            // The dominant terms (d.Y, -d.X) turn the direction a quarter turn, and after
            // Normalize the outputs sit width / 2 either side of pointA. Example: A (0,0), B
            // (10,0) and width 4 give p1 about (0,-2) and p2 about (0,2); AddVerts then adds the
            // segment to get (10,-2) and (10,2).
            d = new Vector2(d.X * .0000163267f + d.Y, -d.X + d.Y * .0000163267f);
            d.Normalize();

            p1 = d * offset + pointA;
            p2 = d * -offset + pointA;
        }

        private Vector2 GetPointOffset(Vector2 pointA, Vector2 pointB, float offset)
        {
            throw new Exception();
        }

        public void DrawBatch(GfxMan gfxMan)
        {
            // mPrimCount rises with every vertex, so mPrimCount - 2 is the strip's triangle count.
            if (mVertexCount >= 4)
            {
                GraphicsDevice device = gfxMan.GraphicsDeviceManager.GraphicsDevice;
                device.RenderState.CullMode = CullMode.None;
                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, mVertList, mOffsetIdx, mPrimCount - 2);
            }
        }
    }
}
