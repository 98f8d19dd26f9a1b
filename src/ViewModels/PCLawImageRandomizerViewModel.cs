/*
 * Gives a law button random sprites for its active, available, hover and selected looks, each
 * drawn from its own serialized pool. The first Set call draws all four, and Awake makes that call
 * when SetOnAwake is on. Later Set calls only refresh the view. Hover and selected sprites can be
 * redrawn on demand, and TrueHover is a bound flag that is cleared when the object is disabled.
 */
using System.Collections.Generic;
using PC.PCInput;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCLawImageRandomizerViewModel : MVVMViewModel
    {
        [Zenject.Inject] protected IInputManager InputManager;
        bool WasSet;
        [MVVMBiding] public Sprite ActiveImage { get; set; }
        [MVVMBiding] public Sprite AvailableImage { get; set; }
        [MVVMBiding] public Sprite HoverImage { get; set; }
        [MVVMBiding] public Sprite SelectedImage { get; set; }
        [MVVMBiding] public bool TrueHover { get; set; }

        [SerializeField] List<Sprite> ActiveImagesPool;
        [SerializeField] List<Sprite> AvailableImagesPool;
        [SerializeField] List<Sprite> HoverImagesPool;
        [SerializeField] List<Sprite> SelectedImagesPool;

        int ActiveImageIndexStatic;
        int AvailableImageIndexStatic;
        int HoverImageIndexDynamic;
        int SelectedImageIndexDynamic;

        [SerializeField] bool SetOnAwake;
        bool Initialized;

        void Awake()
        {
            if (SetOnAwake)
                Set();
        }

        /// <summary>
        /// The Initialized guard keeps the four sprites fixed across repeated Set calls, so the
        /// button's look does not change on every refresh.
        /// </summary>
        void Initialize()
        {
            if (Initialized)
                return;

            ActiveImage = ActiveImagesPool.GetRandomElement();
            AvailableImage = AvailableImagesPool.GetRandomElement();
            HoverImage = HoverImagesPool.GetRandomElement();
            SelectedImage = SelectedImagesPool.GetRandomElement();

            Initialized = true;
        }

        public void Set()
        {
            Initialize();
            InvokeEventModelViewChanged();
        }

        public void GetNewRandomHoverImages()
        {
            HoverImage = HoverImagesPool.GetRandomElement();
            InvokeEventModelViewChanged();
        }

        public void GetNewRandomSelectedImages()
        {
            // With a joystick active, the selected sprite stays as it is and no refresh is raised.
            if (InputManager.IsJoystick)
                return;
            
            SelectedImage = SelectedImagesPool.GetRandomElement();
            
            InvokeEventModelViewChanged();
        }

        public void SetTrueHoverAndRefresh(bool active)
        {
            TrueHover = active;
            
            InvokeEventModelViewChanged();
        }

        void OnDisable()
        {
            TrueHover = false;
        }

        /// <summary>
        /// Returns true because this view model has no model object and its bindings read only its
        /// own properties.
        /// </summary>
        protected override bool IsModelNotNull() => true;
    }
}
