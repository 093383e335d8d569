/*
 * Draws jagged bolt effects as chains of jittered polylines. DrawFillBolt zigzags between two x
 * positions down a rectangle, and DrawCircleBolt runs bolts round a polygon approximating a
 * circle; both pass their segments to DrawLineBolt. DrawLineBolt splits a segment into
 * spacing-sized steps, pushes each interior point out by radius in a random direction, and hands
 * the points to GfxMan.DrawLineConnected, which only queues them for batched drawing. All jitter
 * comes from the shared GameSys generator, which DrawLineBoltBegin reseeds before a fill or circle
 * is built.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HotPotato;

namespace HotPotato
{
    class GfxEffects
    {
        /// <summary>
        /// Walks down from start.Y in steps of spacing / 2 and alternates the target x between
        /// start.X + radius and end.X - radius, so the bolts zigzag across; each target is also
        /// jittered by radius. Example: start (0,0), end (100,40), spacing 20 and radius 5 give
        /// targets at y 0, 10, 20 and 30 near x 5, 95, 5 and 95. Nothing is drawn when end.Y is not
        /// below start.Y.
        /// </summary>
        public static void DrawFillBolt(GfxMan gfxMan, Vector2 start, Vector2 end, float width, Color color, float spacing, float radius, int seed)
        {
            float curY = start.Y;
            Vector2 prevStart = new Vector2(start.X, start.Y);

            Vector2 dest;
            float ySpacing = spacing/2f;
            int iters = 0;
            DrawLineBoltBegin(seed);
            while (curY-start.Y < end.Y-start.Y)
            {
                if (iters++ % 2 == 0)
                {
                    dest = new Vector2(start.X + radius, curY);
                }
                else
                {
                    dest = new Vector2(end.X - radius, curY);
                }
                dest += GetRandomInRadius(radius);


                DrawLineBolt(gfxMan, prevStart, dest, width, color, spacing, radius);
                prevStart = dest;

                curY += ySpacing;
            }
        }

        public static void DrawCircleBolt(GfxMan gfxMan, Vector2 circleCenter, float circleRadius, float width, Color color, float spacing, float radius, int seed)
        {
            DrawCircleBolt(gfxMan, circleCenter, circleRadius, width, color, spacing, radius, seed, 15);
        }

        public static void DrawCircleBolt(GfxMan gfxMan, Vector2 circleCenter, float circleRadius, float width, Color color, float spacing, float radius, int seed, int segments)
        {
            DrawLineBoltBegin(seed);

            List<Vector2> circlePoints = new List<Vector2>();

            // The integer step 360 / segments sets the point count: 15 gives 24 degrees and 15
            // points, while 7 gives 51 degrees and 8 points (0 to 357); the first point is
            // circleCenter + (0, circleRadius).
            for (int angle = 0; angle < 360; angle += 360 / segments)
            {
                Vector2 lineEnd = new Vector2(circleRadius * (float)Math.Sin(angle * Math.PI / 180f), circleRadius * (float)Math.Cos(angle * Math.PI / 180f));
                circlePoints.Add(lineEnd + circleCenter);
            }

            // The last point is joined back to the first, each step drawn as a jittered bolt.
            circlePoints.Add(circlePoints[0]);
            for (int i = 1; i < circlePoints.Count; i++)
            {
                DrawLineBolt(gfxMan, circlePoints[i - 1], circlePoints[i], width, color, spacing, radius);
            }
        }

        /// <summary>
        /// DrawLineBolt does not reseed, so a caller drawing bolts directly calls this first to tie
        /// the jitter to a seed.
        /// </summary>
        public static void DrawLineBoltBegin(int seed)
        {
            GameSys.Instance.SeedRandom(seed);
        }

        /// <summary>
        /// nBolts = floor(dist / spacing), and nBolts - 1 interior points sit at multiples of
        /// spacing along the unit direction, each jittered by radius; both ends stay exact so
        /// chained bolts meet. Example: dist 100 and spacing 20 give 4 jittered points and 5
        /// pieces, while under 2 * spacing the line is straight.
        /// </summary>
        public static void DrawLineBolt(GfxMan gfxMan, Vector2 start, Vector2 end, float width, Color color, float spacing, float radius)
        {
            Vector2 diff = end - start;
            float dist = diff.Length();
            int nBolts = (int)(dist / spacing);

            List<Vector2> points = new List<Vector2>();
            Vector2 lineDir = start;
            diff.X /= dist;
            diff.Y /= dist;

            points.Add(start);
            for (int i = 0; i < nBolts - 1; i++)
            {
                lineDir += diff * spacing;
                Vector2 dest = GetRandomInRadius(radius);

                points.Add(lineDir + dest);
            }

            points.Add(end);
            gfxMan.DrawLineConnected(points, width, color);
        }

        public static void DrawLineBoltFixed(GfxMan gfxMan, Vector2 start, Vector2 end, float width, Color color, float spacing, float radius)
        {
            Vector2 diff = end - start;
            float dist = diff.Length();
            int nBolts = (int)(dist / spacing);

            List<Vector2> points = new List<Vector2>();
            Vector2 lineDir = start;
            diff.X /= dist;
            diff.Y /= dist;

            points.Add(start);
            for (int i = 0; i < nBolts - 1; i++)
            {
                lineDir += diff * spacing;
                Vector2 dest = GetRandomInRadiusFixed(radius);

                points.Add(lineDir + dest);
            }

            points.Add(end);
            gfxMan.DrawLineConnected(points, width, color);
        }

        private static Vector2 GetRandomInRadiusFixed(float radius)
        {
            float rand = (float)(GameSys.Instance.GetRandomF() * Math.PI * 2);
            Vector2 randVec = new Vector2((float)Math.Sin(rand), (float)Math.Cos(rand));
            randVec *= radius;
            return randVec;
        }
        
        /// <summary>
        /// Offset of exactly radius in a random direction over the full circle.
        /// </summary>
        private static Vector2 GetRandomInRadius(float radius)
        {
            float rand = (float)(GameSys.Instance.GetRandomF() * Math.PI * 2);
            Vector2 randVec = new Vector2((float)Math.Sin(rand), (float)Math.Cos(rand));
            randVec *= radius;
            return randVec;
        }
    }
}
