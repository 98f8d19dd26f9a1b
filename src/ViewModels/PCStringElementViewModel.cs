/*
 * Binds a plain string model to views as StringContent, unchanged.
 */
using MVVM.Extensions;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCStringElementViewModel : MVVMGenericDefaultViewModel<string>
    {
        [MVVMBidingAttribute]
        public string StringContent => Model;
    }
}
