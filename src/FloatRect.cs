/*
 * A float rectangle kept as a location and a size, with conversions to and from the System.Drawing
 * rectangle types, plus union, containment, overlap, relative mapping and anchored resizing. Every
 * edge, corner and center is computed on access from those two values, so setting Location or Size
 * moves all of them at once. Negative sizes are stored as given and never normalized.
 */
namespace App.Core
{
	#region

	using System;
	using System.Drawing;

	#endregion

	public struct FloatRect
	{
		/// <summary>
		/// Flags naming which edges Resize may move; naming both opposite edges splits the change
		/// between them.
		/// </summary>
		[Flags]
		public enum ResizeAnchors
		{
			None = 0,
			Top = 1,
			Left = 2,
			Right = 4,
			Bottom = 8
		}

		/// <summary>
		/// Top-left corner; size holds width in X and height in Y.
		/// </summary>
		private Float2Value location;

		private Float2Value size;

		public FloatRect(Float2Value rectLocation, Float2Value rectSize)
		{
			location = rectLocation;
			size = rectSize;
		}

		public FloatRect(float x, float y, float width, float height)
		{
			location = new Float2Value(x, y);
			size = new Float2Value(width, height);
		}

		public FloatRect(Point point, Size rectSize)
		{
			location = new Float2Value(point);
			size = new Float2Value(rectSize);
		}

		public FloatRect(Rectangle rectangle)
		{
			location = new Float2Value(rectangle.X, rectangle.Y);
			size = new Float2Value(rectangle.Width, rectangle.Height);
		}

		public FloatRect(RectangleF rectangleF)
		{
			location = new Float2Value(rectangleF.X, rectangleF.Y);
			size = new Float2Value(rectangleF.Width, rectangleF.Height);
		}

		public FloatRect(FloatRect other)
		{
			location = other.location;
			size = other.size;
		}

		/// <summary>
		/// The int casts truncate toward zero, so 1.9 becomes 1 and -1.9 becomes -1.
		/// </summary>
		public Rectangle ToRectangle()
		{
			return new Rectangle((int)location.X, (int)location.Y, (int)size.X,
				(int)size.Y);
		}

		public RectangleF ToRectangleF()
		{
			return new RectangleF(location.X, location.Y, size.X,
				size.Y);
		}

		/// <summary>
		/// Bounding box of both rectangles: the smaller corner from Float2Value.Min and the larger
		/// bottom-right from Max, with the size as their difference; e.g. (0,0,2,2) and (1,1,3,3)
		/// give (0,0,4,4).
		/// </summary>
		public static FloatRect Union(FloatRect first, FloatRect second)
		{
			var topLeft = Float2Value.Min(first.location, second.location);
			var bottomRight = Float2Value.Max(first.BottomRight, second.BottomRight);
			var unionSize = Float2Value.Subtract(bottomRight, topLeft);

			return new FloatRect(topLeft, unionSize);
		}

		/// <summary>
		/// Moves the location back by half of amount and adds all of amount to the size, so a
		/// positive amount grows the rectangle around its center; e.g. (0,0,10,10) with (2,2) gives
		/// (-1,-1,12,12).
		/// </summary>
		public FloatRect Deflate(Float2Value amount)
		{
			return new FloatRect(Float2Value.Subtract(location, Float2Value.Divide(amount, 2f)),
				Float2Value.Add(size, amount));
		}

		/// <summary>
		/// point is a fraction of the size: (0,0) gives Location, (1,1) gives BottomRight and
		/// (0.5,0.5) the center.
		/// </summary>
		public Float2Value GetRelativePoint(Float2Value point)
		{
			return Float2Value.Add(Location, Float2Value.Multiply(Size, point));
		}

		/// <summary>
		/// Reads other as fractions of this rectangle and maps it into absolute units; e.g. this
		/// (10,10,100,50) with other (0.5,0,0.5,1) gives (60,10,50,50).
		/// </summary>
		public FloatRect Intersect(FloatRect other)
		{
			var relativeLocation = Float2Value.Add(Location, Float2Value.Multiply(Size, other.Location));
			var relativeSize = Float2Value.Multiply(Size, other.Size);

			return new FloatRect(relativeLocation, relativeSize);
		}

		/// <summary>
		/// Both comparisons are inclusive, so points on any edge count as inside.
		/// </summary>
		public bool ContainsPoint(Float2Value point)
		{
			return Float2Value.GreaterThanOrEqual(point, location) && Float2Value.LessThanOrEqual(point, BottomRight);
		}

		public bool ContainsRect(FloatRect other)
		{
			return Float2Value.GreaterThanOrEqual(other.location, location) &&
			       Float2Value.LessThanOrEqual(other.BottomRight, BottomRight);
		}

		/// <summary>
		/// The comparisons are strict, so rectangles that only share an edge are not reported as
		/// intersecting.
		/// </summary>
		public bool IntersectsWith(FloatRect other)
		{
			return Float2Value.GreaterThan(BottomRight, other.location) &&
			       Float2Value.GreaterThan(other.BottomRight, location);
		}

		/// <summary>
		/// Moves the edges named in anchors so the changed dimension reaches its new value; e.g.
		/// (0,0,10,10) resized to width 20 gives left -5 and right 15 with Left|Right, left 0 and
		/// right 20 with Right alone, left -10 and right 10 with Left alone, and keeps width 10
		/// when neither horizontal anchor is set.
		/// </summary>
		public FloatRect Resize(float? width, float? height, ResizeAnchors anchors)
		{
			// A null dimension, or one equal to the current value, is left alone.
			var widthChanged = width.HasValue && Size.X != width;
			var heightChanged = height.HasValue && Size.Y != height;

			if (!widthChanged && !heightChanged)
			{
				// Nothing to change, so a copy of this rectangle is returned.
				return new FloatRect(this);
			}

			var left = Location.X;
			var top = Location.Y;
			var right = BottomRight.X;
			var bottom = BottomRight.Y;

			if (widthChanged)
			{
				var widthChange = width.Value - Size.X;
				// With both side anchors each edge takes half the change, so the total change is
				// still the full amount.
				var horizontalShift = (anchors & (ResizeAnchors.Left | ResizeAnchors.Right)) == (ResizeAnchors.Left | ResizeAnchors.Right)
					? widthChange / 2f
					: widthChange;

				if ((anchors & ResizeAnchors.Left) != 0)
				{
					left -= horizontalShift;
				}

				if ((anchors & ResizeAnchors.Right) != 0)
				{
					right += horizontalShift;
				}
			}

			if (heightChanged)
			{
				var heightChange = height.Value - Size.Y;
				var verticalShift = (anchors & (ResizeAnchors.Top | ResizeAnchors.Bottom)) == (ResizeAnchors.Top | ResizeAnchors.Bottom)
					? heightChange / 2f
					: heightChange;

				if ((anchors & ResizeAnchors.Top) != 0)
				{
					top -= verticalShift;
				}

				if ((anchors & ResizeAnchors.Bottom) != 0)
				{
					bottom += verticalShift;
				}
			}

			// Size is rebuilt from the moved edges, so any edge that was not moved keeps its
			// position.
			var newWidth = right - left;
			var newHeight = bottom - top;

			return new FloatRect(left, top, newWidth, newHeight);
		}

		public Float2Value Location
		{
			get { return location; }
			set { location = value; }
		}

		public Float2Value Size
		{
			get { return size; }
			set { size = value; }
		}

		public Float2Value TopRight
		{
			get { return new Float2Value(Right, Top); }
		}

		public Float2Value BottomLeft
		{
			get { return new Float2Value(Left, Bottom); }
		}

		/// <summary>
		/// Corners and edges derive from location plus size, with no stored copy to keep in sync.
		/// </summary>
		public Float2Value BottomRight
		{
			get { return Float2Value.Add(location, size); }
		}

		public Float2Value Center
		{
			get { return Float2Value.Add(location, Float2Value.Divide(size, 2f)); }
		}

		public Float2Value TopCenter
		{
			get { return new Float2Value((Right + Left) / 2f, Top); }
		}

		public Float2Value RightCenter
		{
			get { return new Float2Value(Right, (Top + Bottom) / 2f); }
		}

		public Float2Value LeftCenter
		{
			get { return new Float2Value(Left, (Top + Bottom) / 2f); }
		}

		public Float2Value BottomCenter
		{
			get { return new Float2Value((Right + Left) / 2f, Bottom); }
		}

		public float Left
		{
			get { return location.X; }
		}

		public float Right
		{
			get { return location.X + size.X; }
		}

		public float Top
		{
			get { return location.Y; }
		}

		public float Bottom
		{
			get { return location.Y + size.Y; }
		}

		public float X
		{
			get { return location.X; }
		}

		public float Y
		{
			get { return location.Y; }
		}

		public float Width
		{
			get { return size.X; }
		}

		public float Height
		{
			get { return size.Y; }
		}

		public float CenterX
		{
			get { return location.X + (size.X / 2f); }
		}

		public float CenterY
		{
			get { return location.Y + (size.Y / 2f); }
		}
	}
}
