/*
 * Checks FloatRect geometry, anchored resizing and edge contact, PackedColor channels and
 * conversions, HermiteCurveSampler output and the number helpers. Each is checked against
 * hand-computed values.
 */
using System;
using System.Drawing;
using App.Core;
using Xunit;

public class GeometryTests
{
	[Fact]
	public void RectangleGeometry()
	{
		FloatRect a = new FloatRect(0, 0, 10, 10);
		FloatRect b = new FloatRect(new Rectangle(5, 5, 10, 10));
		Assert.Equal(new RectangleF(0, 0, 15, 15), FloatRect.Union(a, b).ToRectangleF());
		// The expected (-2,-2,14,14) shows Deflate by (4,4) moving each edge of (0,0,10,10)
		// outward by 2.
		Assert.Equal(new RectangleF(-2, -2, 14, 14), a.Deflate(new Float2Value(4, 4)).ToRectangleF());
		Assert.Equal(a.Center, a.GetRelativePoint(new Float2Value(0.5f, 0.5f)));
		// Fractions map onto the rectangle. x = 10 + 0.5*100 = 60, width = 0.5*100 = 50, y = 10 +
		// 0*50 = 10 and height = 1*50 = 50.
		Assert.Equal(new RectangleF(60, 10, 50, 50), new FloatRect(10, 10, 100, 50).Intersect(new FloatRect(0.5f, 0, 0.5f, 1)).ToRectangleF());
		// The corner (10,10) counts as inside, yet rectangles that only share an edge are expected
		// not to intersect.
		Assert.True(a.ContainsPoint(a.BottomRight));
		Assert.False(a.ContainsRect(b));
		Assert.True(a.ContainsRect(new FloatRect(new Point(1, 1), new Size(9, 9))));
		Assert.True(a.IntersectsWith(b));
		Assert.Equal(new Float2Value(10, 0), a.TopRight);
		Assert.Equal(new Float2Value(0, 10), a.BottomLeft);
		Assert.Equal(new Float2Value(5, 0), a.TopCenter);
		Assert.Equal(new Float2Value(10, 5), a.RightCenter);
		Assert.Equal(new Float2Value(0, 5), a.LeftCenter);
		Assert.Equal(new Float2Value(5, 10), a.BottomCenter);
		// Conversion truncates toward zero: 1.9 becomes 1 and -1.9 becomes -1.
		Assert.Equal(new Rectangle(1, -1, 3, 4), new FloatRect(new RectangleF(1.9f, -1.9f, 3f, 4f)).ToRectangle());
	}

	[Fact]
	public void ResizeMovesTheAnchoredEdges()
	{
		FloatRect rect = new FloatRect(10, 10, 10, 10);
		// The rectangle spans 10 to 20. With both side anchors, width 20 grows it by 5 each way,
		// to x 5. With Left alone, x moves to 0 and the right edge stays at 20. A null size leaves
		// that dimension unchanged.
		Assert.Equal(new RectangleF(5, 10, 20, 10), rect.Resize(20, null, FloatRect.ResizeAnchors.Left | FloatRect.ResizeAnchors.Right).ToRectangleF());
		Assert.Equal(new RectangleF(0, 10, 20, 10), rect.Resize(20, 10, FloatRect.ResizeAnchors.Left).ToRectangleF());
		Assert.Equal(new RectangleF(10, 10, 10, 20), rect.Resize(null, 20, FloatRect.ResizeAnchors.Bottom).ToRectangleF());
		Assert.Equal(new RectangleF(10, 5, 10, 20), rect.Resize(null, 20, FloatRect.ResizeAnchors.Top | FloatRect.ResizeAnchors.Bottom).ToRectangleF());
		// With no anchors, no edge may move, so the sizes are ignored.
		Assert.Equal(rect.ToRectangleF(), rect.Resize(20, 20, FloatRect.ResizeAnchors.None).ToRectangleF());
	}

	[Fact]
	public void RectanglesSharingOnlyAnEdgeDoNotIntersect()
	{
		Assert.False(new FloatRect(0, 0, 10, 10).IntersectsWith(new FloatRect(10, 0, 10, 10)));
	}

	[Fact]
	public void PackedColorChannelsAndConversions()
	{
		PackedColor color = new PackedColor(0.2f, 0.4f, 0.6f);
		Assert.Equal(0.4f, color.G);
		// Luminance weights R, G and B by 0.3, 0.59 and 0.11, and is compared to 5 decimal places.
		Assert.Equal(0.3f * 0.2f + 0.59f * 0.4f + 0.11f * 0.6f, color.Luminance, 5);
		// Channels scale by 255: 0.2 gives 51 (0x33), 0.4 gives 102 (0x66) and 0.6 gives 153
		// (0x99).
		Assert.Equal("#336699", color.ToHtml());
		Assert.Equal(Color.FromArgb(51, 102, 153), color.ToColor());
		Assert.True(PackedColor.Matches(color, new PackedColor("#336699")));
		Assert.True(PackedColor.Matches(color, new PackedColor(Color.FromArgb(51, 102, 153))));
		color.B = 1f;
		Assert.Equal(new PackedColor(0.2f, 0.4f, 1f), color);
		Assert.Equal(new PackedColor(0.5f, 0.5f, 0.5f), PackedColor.Lerp(new PackedColor(0, 0, 0), new PackedColor(1, 1, 1), 0.5f));
		// Alpha 128 fills the top byte, followed by blue 3, green 2 and red 1 toward the lowest
		// byte.
		Assert.Equal(unchecked((int)0x80030201), Color.FromArgb(128, 1, 2, 3).ToPackedArgb());
	}

	[Fact]
	public void HermiteCurveRunsThroughItsEnds()
	{
		HermiteCurveSampler curve = new HermiteCurveSampler(new Float2Value(0, 0), new Float2Value(1, 0), new Float2Value(2, 4), new Float2Value(1, 0), 3);
		// Three samples are expected to give both ends and the midpoint (1,2). ScreenPoints holds
		// the same points as PointF.
		Assert.Equal(new[] { new Float2Value(0, 0), new Float2Value(1, 2), new Float2Value(2, 4) }, curve.Points);
		Assert.Equal(new PointF(1, 2), curve.ScreenPoints[1]);
	}

	[Fact]
	public void NumberHelpers()
	{
		LinearTransform transform = new LinearTransform(2, 3);
		// The values show scale 3 and offset 2: 4*3+2 = 14 and (4+2)*3 = 18. The inverse methods
		// return 4.
		Assert.Equal(14, transform.ScaleAndOffset(4));
		Assert.Equal(4, transform.SubtractOffsetAndUnscale(14));
		Assert.Equal(18, transform.OffsetAndScale(4));
		Assert.Equal(4, transform.UnscaleAndSubtractOffset(18));
		Assert.Equal(3, ClampUtils.Clamp(5, 1, 3));
		Assert.Equal(1f, ClampUtils.Clamp(-2f, 1f, 3f));
		Assert.Equal((float)Math.PI, 180f.ToRadians());
		Assert.Equal(180f, ((float)Math.PI).ToDegrees(), 4);
		Assert.True(1f.IsWithin(1.5f, 0.5f));
		// The expected value pins the hash, so record ids built from setting names stay fixed in
		// stored data.
		Assert.Equal(165, KeyHash.Hash("ab"));
	}
}
