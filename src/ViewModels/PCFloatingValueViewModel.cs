/*
 * Shows an icon with an integer amount from a plain sprite-and-value model. The amount takes the
 * negative colour below zero and the normal colour otherwise.
 */
using PC.BalanceDiagram;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCFloatingValueViewModel : MVVMGenericDefaultViewModel<PCFloatingValueModel>
    {
        [Inject] private PCUICommonVisualDefinition CommonVisualDefinition;

        [MVVMBiding]
        public Color ValueChangeColor => Model.Value < 0 ? CommonVisualDefinition.NegativeColor : CommonVisualDefinition.NormalColor;

        [MVVMBiding]
        public Sprite Icon => Model.Icon;

        [MVVMBiding]
        public string ValueString => Model.Value.ToString();
    }

    public class PCFloatingValueModel
    {
        public Sprite Icon;
        public int Value;
    }

}
