// Stand-in for the engine's UnityEngine.Color: an RGBA value of floats.
using System.Globalization;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);
		public static Color magenta => new Color(1f, 0f, 1f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color blue => new Color(0f, 0f, 1f, 1f);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);

		/// <summary>The colour of a hue, saturation and value, each from 0 to 1.</summary>
		public static Color HSVToRGB(float h, float s, float v)
		{
			h = (h - (float)System.Math.Floor(h)) * 6f;
			int sector = (int)h % 6;
			float f = h - (int)h, p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
			return sector switch
			{
				0 => new Color(v, t, p),
				1 => new Color(q, v, p),
				2 => new Color(p, v, t),
				3 => new Color(p, q, v),
				4 => new Color(t, p, v),
				_ => new Color(v, p, q)
			};
		}

		/// <summary>
		/// Channels are compared exactly here, unlike Unity, whose == counts colours within a tiny
		/// distance of each other as equal.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object other) => other is Color color && this == color;
		public override int GetHashCode() => (r, g, b, a).GetHashCode();

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}
}
