using Microsoft.Xna.Framework;
using System;

namespace HotPotato
{
	//Geometry and collision helper functions.
	class GameMath
	{
		public static Vector3 Saturate(Vector3 color)
		{
			// Clamps each channel to at most 1 so summed or scaled colours stay in range; values
			// below 0 are left as they are.
			return new Vector3(System.Math.Min(color.X, 1f), System.Math.Min(color.Y, 1f), System.Math.Min(color.Z, 1f));
		}

		/// <summary>
		/// Segment-segment test whose hits are strict: touching at an endpoint (x or y exactly 0 or
		/// 1) returns false, unlike LineLineCollision.
		/// </summary>
		public static bool LineIntersect(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 intersection)
		{
			// Cross product of the two direction vectors; zero means the segments are parallel or
			// collinear, so no single crossing point exists.
			float d = (p4.Y - p3.Y) * (p2.X - p1.X) - (p4.X - p3.X) * (p2.Y - p1.Y);

			// If d is zero, there is no intersection
			if (d == 0)
			{
				intersection = new Vector2();
				return false;
			}

			// Get the x and y
			float pre = (p4.X - p3.X) * (p1.Y - p3.Y) - (p4.Y - p3.Y) * (p1.X - p3.X);
			float post = (p2.X - p1.X) * (p1.Y - p3.Y) - (p2.Y - p1.Y) * (p1.X - p3.X);
			// x is the parameter along p1-p2 and y along p3-p4; 0 and 1 are the segment ends.
			float x = pre / d;
			float y = post / d;


			// Check if the x and y coordinates are within both lines
			intersection = new Vector2();
			// The point is filled in even when the function returns false, so it holds the
			// crossing of the infinite lines.
			intersection.X = p1.X + x * (p2.X - p1.X);
			intersection.Y = p1.Y + x * (p2.Y - p1.Y);

			return x > 0.0 &&
			x < 1.0 &&
			y > 0.0 &&
			y < 1.0;
		}

		/// <summary>
		/// Strict comparisons, so a point lying on the box edge counts as outside.
		/// </summary>
		static bool IsPointInBB(Vector2 point, Vector2 min, Vector2 max)
		{
			return point.X > min.X && point.X < max.X && point.Y > min.Y && point.Y < max.Y;
		}

		/// <summary>
		/// Only X and Y of the box are tested; Z is ignored.
		/// </summary>
		static bool IsPointInBB(Vector2 point, BoundingBox box)
		{
			return point.X > box.Min.X && point.X < box.Max.X && point.Y > box.Min.Y && point.Y < box.Max.Y;
		}



		/// <summary>
		/// Checks whether a circle collides with another circle.
		/// </summary>
		/// <param name="pointA">Point for circle A.</param>
		/// <param name="radiusA">Radius of circle A.</param>
		/// <param name="pointB">Point for circle B.</param>
		/// <param name="radiusB">Radius of circle B.</param>
		/// <returns>Returns true if circle A and B are colliding.</returns>
		public static bool CircleCircleCollision(Vector2 pointA, float radiusA, Vector2 pointB, float radiusB)
		{
			// Work out the distance between the 2 circles
			float result = (pointA - pointB).Length();

			// if (distance between A and B) < (radius of A plus radius of B)
			if (result < radiusA + radiusB)
			{
				// They are colliding
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check line vs line intersection and where colliding.
		/// </summary>
		public static bool LineLineCollision(Vector2 pointA, Vector2 pointB, Vector2 pointC, Vector2 pointD, out Vector2 colPoint)
		{
			// Declare Calculation Variables
			float x1 = pointA.X;
			float y1 = pointA.Y;
			float x2 = pointB.X;
			float y2 = pointB.Y;

			float x3 = pointC.X;
			float y3 = pointC.Y;
			float x4 = pointD.X;
			float y4 = pointD.Y;

			// Work out denominator
			float d = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);

			// Stop if there is no solution
			if (d != 0)
			{
				// Find the direction vector
				float ua = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) / d;
				// ua and ub are the fractions along AB and CD; both within [0,1] inclusive means
				// the segments meet, endpoints included.
				float ub = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) / d;

				// Check the direction vector to see whether a line segment is colliding
				// If colliding then calculate where it collided
				if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
				{
					colPoint = new Vector2(x1 + ua * (x2 - x1),
											   y1 + ua * (y2 - y1));
					return true;
				}
			}


			// Otherwise there is no colliding point
			colPoint = new Vector2();
			return false;
		}

		/// <summary>
		/// Check line vs circle collision.
		/// </summary>
		public static bool LineCircleCollision(Vector2 pointA, Vector2 pointB, Vector2 circleCenter, float circleRadius)
		{
			// Get the closest point from the line
			Vector2 result;
			// The closest point is clamped to the segment, so circles beyond either end are tested
			// against that end point.
			ClosestPointOnLine(pointA, pointB, circleCenter, out result);

			// Is the length from the closest point 
			if ((result - circleCenter).Length() < circleRadius)
			{
				// It is colliding
				return true;
			}

			return false;
		}



		/// <summary>
		/// Check closest point on line to the supplied point.
		/// </summary>
		private static void ClosestPointOnLine(Vector2 pointA, Vector2 pointB, Vector2 pointC, out Vector2 point)
		{
			// Declare Calculation Variables
			float x1 = pointA.X;
			float y1 = pointA.Y;
			float x2 = pointB.X;
			float y2 = pointB.Y;

			float x3 = pointC.X;
			float y3 = pointC.Y;

			// Work out intersection
			float u = ((x3 - x1) * (x2 - x1) + (y3 - y1) * (y2 - y1)) /
					  ((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));

			// The division above has already run; when A equals B it yields NaN or infinity, and
			// this branch discards that result and uses A.
			if ((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) != 0)
			{
				// Clamp to the line segment
				if (u < 0)
				{
					u = 0;
				}
				if (u > 1)
				{
					u = 1;
				}

				// Set the return value
				point = pointA + u * (pointB - pointA);
			}
			else
			{
				// otherwise line is just a point
				point = pointA;
			}
		}
	}
}
