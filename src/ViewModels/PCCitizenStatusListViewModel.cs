/*
 * Wraps a list of status label models for binding, with a flag telling whether the list has any
 * entries.
 */
using System.Collections.Generic;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCCitizenStatusListViewModel : MVVMGenericDefaultViewModel<List<PCCitizenStatusLabelModel>>
    {
        [MVVMBiding]
        public List<PCCitizenStatusLabelModel> StatusInstances => Model;

        [MVVMBiding]
        public bool AnyStatusInstances => !StatusInstances.IsNullOrEmpty();
    }
}
