// Stand-in for the engine's UnityEngine.ImageConversion: loading an encoded image into a texture. Only
// the size is taken (from a PNG header); the pixels stay blank.
namespace UnityEngine
{
	public static class ImageConversion
	{
		static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		/// <summary>Resizes the texture to the PNG's size; false, leaving it as it was, for data that is no PNG.</summary>
		public static bool LoadImage(this Texture2D texture, byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < PngSignature.Length; i++)
			{
				if (data[i] != PngSignature[i]) return false;
			}
			texture.width = BigEndian(data, 16);
			texture.height = BigEndian(data, 20);
			return true;
		}

		static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
	}
}
