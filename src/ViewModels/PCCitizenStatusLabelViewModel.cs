/*
 * Binds one status line with an optional unrest change shown after an unrest sprite tag.
 */
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCCitizenStatusLabelModel
    {
        public string StatusLabel = "";
        public int UnrestChange;
    }

    public class PCCitizenStatusLabelViewModel : MVVMGenericDefaultViewModel<PCCitizenStatusLabelModel>
    {
        [MVVMBiding]
        public string StatusLabel => Model.StatusLabel;

        [MVVMBiding]
        public bool AnyUnrestChange => Model.UnrestChange != 0;

        /// <summary>
        /// Positive values get an explicit plus sign, so 3 shows as +3 and -2 as -2; a zero change
        /// is hidden through AnyUnrestChange.
        /// </summary>
        [MVVMBiding]
        public string UnrestChange => "<sprite name=\"IconUnrest\" color=\"#D9871A\"> " + (Model.UnrestChange > 0 ? "+" : "") + Model.UnrestChange.ToString();
    }
}
