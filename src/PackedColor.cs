/*
 * An RGB color packed into one uint, with red in the low byte, then green, then blue, and the top
 * byte left zero by every constructor. Channels are exposed as floats from 0 to 1 and pass through
 * ToByte on every write, so each channel holds one of 256 steps. Equality and hashing compare only
 * the packed value, so two colors match when each of their channels rounds to the same byte.
 */
namespace App.Core
{
	using System;
	using System.Drawing;

	public struct PackedColor
	{
		private uint packedValue;

		public PackedColor(float r, float g, float b)
		{
			packedValue = ToByte(r)
			         + (ToByte(g) << 8)
			         + (ToByte(b) << 16);
		}

		/// <summary>
		/// Dividing by 255 and letting ToByte multiply back recovers the same byte; the Color's
		/// alpha is dropped.
		/// </summary>
		public PackedColor(Color color)
		{
			packedValue = ToByte(color.R / 255f)
			         + (ToByte(color.G / 255f) << 8)
			         + (ToByte(color.B / 255f) << 16);
		}

		/// <summary>
		/// ColorTranslator.FromHtml parses the text, accepting forms such as #RRGGBB and named
		/// colors; alpha is dropped.
		/// </summary>
		public PackedColor(string html)
		{
			var color = ColorTranslator.FromHtml(html);
			packedValue = ToByte(color.R / 255f)
			         + (ToByte(color.G / 255f) << 8)
			         + (ToByte(color.B / 255f) << 16);
		}

		public float R
		{
			get { return ToFloat(packedValue & 255u); }
			// The mask clears only this channel's byte and keeps the other channels.
			set { packedValue = (packedValue & 0xFFFFFF00u) | ToByte(value); }
		}

		public float G
		{
			get { return ToFloat((packedValue >> 8) & 255u); }
			set { packedValue = (packedValue & 0xFFFF00FFu) | (ToByte(value) << 8); }
		}

		public float B
		{
			get { return ToFloat((packedValue >> 16) & 255u); }
			set { packedValue = (packedValue & 0xFF00FFFFu) | (ToByte(value) << 16); }
		}

		/// <summary>
		/// The weights sum to 1, so white gives 1 and black gives 0.
		/// </summary>
		public float Luminance
		{
			get
			{
				return 0.3f * R + 
				       0.59f * G + 
				       0.11f * B;
			}
		}

		public Color ToColor()
		{
			// The three-argument FromArgb sets alpha to 255, and the int cast truncates each
			// product.
			return Color.FromArgb((int)(R * 255f), (int)(G * 255f), (int)(B * 255f));
		}

		public string ToHtml()
		{
			return ColorTranslator.ToHtml(ToColor());
		}

		public uint GetPackedValue()
		{
			return packedValue;
		}

		/// <summary>
		/// amount is not clamped. ToByte caps channel results above 1 at 255 and below 0 at 0.
		/// </summary>
		public static PackedColor Lerp(PackedColor from, PackedColor to, float amount)
		{
			// E.g. red going from 0 to 1 at amount 0.25 gives 0.25, which ToByte stores as 64.
			var r = (from.R * (1f - amount)) + (to.R * amount);
			var g = (from.G * (1f - amount)) + (to.G * amount);
			var b = (from.B * (1f - amount)) + (to.B * amount);

			return new PackedColor(r, g, b);
		}

		public override bool Equals(object other)
		{
			if (other is PackedColor)
			{
				var color = (PackedColor)other;

				return packedValue == color.packedValue;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Reuses the packed bits, so colors that are equal under Equals always share a hash.
			return (int)packedValue;
		}

		public static bool Matches(PackedColor first, PackedColor second)
		{
			return first.packedValue == second.packedValue;
		}

		public static bool DoesNotMatch(PackedColor first, PackedColor second)
		{
			return first.packedValue != second.packedValue;
		}

		/// <summary>
		/// Rounds half up, so 0.5 gives 128. Inputs above 1 clamp to 255, so 1.2 gives 255, and
		/// inputs below 0 clamp to 0.
		/// </summary>
		private static uint ToByte(float value)
		{
			var rounded = (int)((value * 255f) + 0.5f);

			return (uint)ClampUtils.Clamp(rounded, 0, 255);
		}

		private static float ToFloat(uint value)
		{
			return value / 255f;
		}
	}
}
