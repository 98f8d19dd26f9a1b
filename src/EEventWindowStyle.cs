/*
 * Declares three event window styles: standard, major and game over.
 */
namespace PC
{
    public enum EEventWindowStyle
    {
        Standard,
        Major,
        GameOver
    }
}
