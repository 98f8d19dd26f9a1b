/*
 * Exposes the model's float array unchanged to bindings.
 */
using VM.MVVM;

namespace PC {
    public class PCBracketsViewModel : MVVMGenericDefaultViewModel<float[]> {

        [MVVMBiding]
        public float[] Brackets => Model;
    }
}
