// Stand-in for TextMesh Pro's FontStyles: the styles a text can be drawn in.
namespace TMPro
{
	public enum FontStyles
	{
		Normal,
		Strikethrough
	}
}
