/*
 * Plain data holder for a pivot and an anchored position, each split into X and Y floats, which
 * the constructor takes in that order.
 */
namespace PC.ViewModels
{
    public class OnboardingWindowPosition
    {
        public float PivotX;
        public float PivotY;
        public float AnchoredPositionX;
        public float AnchoredPositionY;

        public OnboardingWindowPosition(float pivotX, float pivotY, float anchoredPositionX, float anchoredPositionY )
        {
            PivotX = pivotX;
            PivotY = pivotY;
            AnchoredPositionX = anchoredPositionX;
            AnchoredPositionY = anchoredPositionY;
        }
    }
}
