// Stand-in for TextMesh Pro's FontStyles: the styles a text is drawn with.
namespace TMPro
{
	public enum FontStyles
	{
		Normal,
		Strikethrough
	}
}
