using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using PC.Onboarding;
using PC.PCInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels {
	public class PCOnboardingSequenceInstanceViewModel : MVVMGenericDefaultViewModel<PCOnboardingSequenceInstance> {
		[SerializeField]
		private RectTransform
			Cutout; //Spotlight

		[SerializeField]
		private GameObject
			DisableTutorialPopUp; //Disable tutorial pop ups window

		[SerializeField]
		private RectTransform
			SoftMaskRectTransform, //Soft mask cutting out the spotlight
			OnboardingMessageRectTransform;

		private RectTransform
			PrimaryArrowRectTransform, //Instantiated primary arrow asset
			SecondaryArrowRectTransform; //Instantiated secondary arrow asset, if needed

		[SerializeField]
		private GameObject ArrowPrefab;

		[SerializeField]
		private GameObject RaycastBlocker;

		[Inject] private PCOnboardingSequenceManager OnboardingSequenceManager;
		[Inject] private PCWorldObjectController WorldObjectController;
		[Inject] private IInputManager InputManager;
		public UnityEvent
			EventPlayMessageEntryAnimation,
			EventPlayMessageExitAnimation,
			EventPlayBackgroundFadeOutAnimation;

		private RectTransform OnboardingElement; //onboarding element object (parent of Onboarding Element Component)
		private Button ClosingButton;
		private Toggle ClosingToggle;
		private Dropdown ClosingDropdown;
		private InputField ClosingInputField;

		private Tween
			PrimaryHorizontalArrowTween,
			PrimaryVerticalArrowTween,
			SecondaryHorizontalArrowTween,
			SecondaryVerticalArrowTween;

		private bool ElementHasCanvas;
		[SerializeField] private Canvas ElementCanvas;
		private bool ElementCanvasOverrideSorting;
		private int ElementCanvasSortingOrder;
		private GraphicRaycaster ElementGraphicRaycaster;

		private int ResolutionHeight;
		private int ResolutionWidth;

		//Prefab properties:
		[MVVMBiding]
		public string SequenceTitleKey => Model.TitleKey;

		[MVVMBiding]
		public string SequenceDescriptionKey => Model.DescriptionKey;

		/// <summary>
		/// HasNextButton and HasOkButton are mutually exclusive. At most one of them is shown,
		/// depending on whether a next sequence exists.
		/// </summary>
		[MVVMBiding]
		public bool HasNextButton => Model.HasOkButton && Model.NextSequence != null;

		[MVVMBiding]
		public bool HasOkButton => Model.HasOkButton && Model.NextSequence == null;

		[MVVMBiding]
		public bool HasSkipSequenceButton => Model.NextSequence != null;

		/// <summary>
		/// 0 lets clicks pass through the spotlight only when raycasts are not blocked on the
		/// highlighted area. 1 makes the cutout catch them.
		/// </summary>
		[MVVMBiding]
		public float CutoutRaycastThreshold => Model.OnboardingSequence.Asset.Data.BlockRaycastOnHighlightedArea
			? 0
			: 1;

		/// <summary>
		/// The previous element and closing listeners are cleared before base.Set, so nothing from
		/// the previous step reacts to input for this one.
		/// </summary>
		public override void Set(PCOnboardingSequenceInstance model) {
			ClearOnboardingElement();
			DetachFromClosingButton();
			base.Set(model); //If the current element is the same as new one, it won't be called again
			var onboardingElement = Model.OnboardingElement.GetComponent<RectTransform>();
			// StartCoroutine fails on an inactive object, so the spotlight is only matched while
			// this view is active in the hierarchy.
			if (onboardingElement != null && gameObject.activeInHierarchy) {
				OnboardingElement = onboardingElement;
				StartCoroutine(nameof(MatchCutoutToOnboardingElement));
			}

			SoftMaskRectTransform.gameObject.SetActive(true);
			SetDefaultOnboardingMessagePosition();

			if (Model.ClosingOnboardingElement != null) {
				AttachToClosingButton();
			}

			if (RaycastBlocker) {
				RaycastBlocker.SetActive(Model.OnboardingSequence.Asset.Data.BlockRaycastOnHighlightedArea);
			}

			EventPlayMessageEntryAnimation?.Invoke();
		}

		//ANIMATION EVENT
		public void OnHideMessageAnimationComplete() {
			if (ClosingButton != null) {
				ClosingButton.onClick.RemoveListener(OnClosingButton);
			}

			if (Model != null) {
				SetOnboardingWorldViewActivation(false);
				ClearElementCanvasValues();

				if (RaycastBlocker) {
					RaycastBlocker.SetActive(false);
				}
				OnboardingSequenceManager.GetState().CloseCurrent(Model.ID);
			}
		}

		//Destroys primary arrow and clears model
		private void OnDisable() {
			SetOnboardingWorldViewActivation(false);
			// Clearing Model before the cleanup calls makes SetOnboardingWorldViewActivation fall
			// back to NoActivation.
			Model = null;
			ClearElementCanvasValues();
			ClearOnboardingElement();
			if (PrimaryArrowRectTransform != null) {
				Destroy(PrimaryArrowRectTransform.gameObject);
			}
			
			if (RaycastBlocker) {
				RaycastBlocker.SetActive(false);
			}
		}

		//Returns active onboarding UI canvas to its state before onboarding

		private void ClearElementCanvasValues() {
			// Restores the sorting only on a canvas the element already owned. Canvases added
			// during onboarding are destroyed below. Either way every field is reset, so calling
			// this twice is harmless.
			if (ElementHasCanvas && ElementCanvas != null && WasCanvasPresent) {
				ElementCanvas.sortingOrder = ElementCanvasSortingOrder;
				ElementCanvas.overrideSorting = ElementCanvasOverrideSorting;
			}

			if (ElementCanvas != null && !WasCanvasPresent) {
				if (ElementGraphicRaycaster != null) {
					Destroy(ElementGraphicRaycaster);
				}

				Destroy(ElementCanvas);
			}
			// Back to the default of true, so the next element's canvas counts as pre-existing
			// unless MatchCutoutToOnboardingElement finds none.
			WasCanvasPresent = true;

			ElementHasCanvas = false;
			ElementCanvasSortingOrder = 0;
			ElementCanvasOverrideSorting = false;
			ElementCanvas = null;
			ElementGraphicRaycaster = null;
		}

		public void ClearOnboardingElement() {
			OnboardingElement = null;
			DisableTutorialPopUp.SetActive(false);
		}

		public void OnRectTransformDimensionsChange() {
			if (OnboardingElement != null) {
				StartCoroutine(MatchCutoutToOnboardingElement());
			}
		}

		/// <summary>
		/// Runs after layout has settled at the end of the frame, so the element's rect and
		/// position are final before the overlay reads them. Started again from
		/// OnRectTransformDimensionsChange, so it must tolerate running several times for one step.
		/// </summary>
		private IEnumerator MatchCutoutToOnboardingElement() {
			yield return new WaitForEndOfFrame();
			if (OnboardingElement != null) {
				SetOnboardingWorldViewActivation(true);

				//Gets/creates canvas on currently highlighted element to move it into front
				ElementCanvas = OnboardingElement.GetComponent<Canvas>();
				if (ElementCanvas != null) {
					ElementHasCanvas = true;
					ElementCanvasOverrideSorting = ElementCanvas.overrideSorting;
					ElementCanvasSortingOrder = ElementCanvas.sortingOrder;
				} else {
					// WasCanvasPresent = false marks the Canvas and GraphicRaycaster as added by
					// this class. ClearElementCanvasValues then destroys them instead of restoring
					// sorting values. The raycaster is added because a nested Canvas without one
					// would stop the element from receiving clicks.
					WasCanvasPresent = false;
					ElementHasCanvas = false;
					ElementCanvas = OnboardingElement.gameObject.AddComponent<Canvas>();
					ElementGraphicRaycaster = OnboardingElement.gameObject.AddComponent<GraphicRaycaster>();
				}
				// Override sorting with a high order lifts the highlighted element's canvas above
				// the dark overlay, so it shows through the spotlight. The previous values saved
				// above are put back by ClearElementCanvasValues.
				ElementCanvas.overrideSorting = true;
				ElementCanvas.sortingOrder = 1910;
			}

			UnlockKeypboardIfNeeded();

			// A second end-of-frame wait lets the new canvas take effect before the arrows are
			// measured against the element.
			yield return new WaitForEndOfFrame();
			SetOnboardingArrowPositionAndRotation();
			yield return null;
		}

		/// <summary>
		/// When the camera is not locked, this object's input context is swapped for DevCamera. The
		/// close and skip paths call ResetInputContext to undo this.
		/// </summary>
		private void UnlockKeypboardIfNeeded() {
			if (!Model.LockCamera) {
				InputManager.DisableInputContext(gameObject);
				InputManager.EnableInputContext(EInputContext.DevCamera, gameObject);
			}
		}

		/// <summary>
		/// The offset is added after the base placement, so it moves the window relative to the
		/// chosen anchor point.
		/// </summary>
		private void SetWindowPositionWithOffset(EOnboardingMessagePosition position, float offsetX, float offsetY) {
			SetOnboardingMessagePosition(position);
			var anchoredPosition = OnboardingMessageRectTransform.anchoredPosition;
			OnboardingMessageRectTransform.anchoredPosition = new Vector2(anchoredPosition.x + offsetX,
				anchoredPosition.y + offsetY);
		}

		//Sets information window position on the bottom center of the screen (default)
		private void SetDefaultOnboardingMessagePosition() {
			var newCenter = new Vector2(0.5f, 0.5f);
			if (OnboardingMessageRectTransform.pivot != newCenter) {
				OnboardingMessageRectTransform.pivot = newCenter; //needed to make rotation look nice
			}

			SetOnboardingMessagePosition(EOnboardingMessagePosition.BottomCenter);

			// These element IDs get the window moved to the middle, shifted by (400, 200), instead
			// of bottom center.
			if (Model.OnboardingElement != null) {
				if (Model.OnboardingElement.ElementID == "Seq_Districts_DisctrictPanel_UI"
					|| Model.OnboardingElement.ElementID == "Seq_Districts_DisctrictArea_UI"
					|| Model.OnboardingElement.ElementID == "Seq_Roads_Options_UI") {
					SetWindowPositionWithOffset(EOnboardingMessagePosition.Middle, 400f, 200f);
				}
			}
		}

		/// <summary>
		/// Pivot and both anchors are set to the same normalized point, so the anchored position is
		/// an offset from that screen point. For example, TopLeft (0,1) with (100,-100) places the
		/// window's top-left corner 100 units in from the top-left of the screen.
		/// </summary>
		private void SetOnboardingMessagePosition(EOnboardingMessagePosition position) {
			var messagePosition = MessagePositionDictionary[position];

			OnboardingMessageRectTransform.pivot = new Vector2(messagePosition.PivotX, messagePosition.PivotY);
			OnboardingMessageRectTransform.anchorMin = new Vector2(messagePosition.PivotX, messagePosition.PivotY);
			OnboardingMessageRectTransform.anchorMax = new Vector2(messagePosition.PivotX, messagePosition.PivotY);
			OnboardingMessageRectTransform.anchoredPosition = new Vector2(messagePosition.AnchoredPositionX,
				messagePosition.AnchoredPositionY);
		}

		//Readjusts the position of the arrow pointing to highlighted element
		public void SetOnboardingArrowPositionAndRotation() {
			// Old arrows are destroyed first so repeated layout changes never stack duplicate
			// arrows.
			if (PrimaryArrowRectTransform != null) {
				Destroy(PrimaryArrowRectTransform.gameObject);
			}

			if (SecondaryArrowRectTransform != null) {
				Destroy(SecondaryArrowRectTransform.gameObject);
			}

			if (OnboardingElement == null ||
				ArrowPrefab == null ||
				!Model.OnboardingElement.ArrowEnabled) {
				return;
			}

			//Primary Arrow
			PrimaryArrowRectTransform =
				Instantiate(ArrowPrefab, transform)
					.GetComponent<RectTransform>(); //Arrow instance that will be used
			if (PrimaryArrowRectTransform == null) {
				return;
			}

			var firstСompounder =
				PrimaryArrowRectTransform.GetComponents<DOTweenAnimation>(); //Array of animation components on arrow
			// The prefab must carry DOTweenAnimation components with ids "Horizontal" and
			// "Vertical". If they are missing, the method returns early and the arrow instance is
			// left unpositioned.
			if (firstСompounder.IsNullOrEmpty()) {
				return;
			}

			var primaryHorizontalDOTweenAnimation =
				firstСompounder.FirstOrDefault(tc =>
					tc.id ==
					"Horizontal"); //Animation component on that arrow object (Horizontal if found, null otherwise)
			var primaryVerticalDOTweenAnimation =
				firstСompounder.FirstOrDefault(tc =>
					tc.id == "Vertical");
			if (primaryHorizontalDOTweenAnimation == null || primaryVerticalDOTweenAnimation == null) {
				return;
			}

			PrimaryHorizontalArrowTween = primaryHorizontalDOTweenAnimation.tween;
			PrimaryVerticalArrowTween = primaryVerticalDOTweenAnimation.tween;
			SetArrowPosition(PrimaryArrowRectTransform, true, PrimaryVerticalArrowTween, PrimaryHorizontalArrowTween,
				Model.PrimaryArrowOverride);

			//Secondary Arrow
			if (Model.SecondaryArrowOverride != null) {
				SecondaryArrowRectTransform = Instantiate(ArrowPrefab, transform)
					.GetComponent<RectTransform>(); //Arrow instance that will be used
				if (SecondaryArrowRectTransform == null) {
					return;
				}

				var secondСompounder =
					SecondaryArrowRectTransform.GetComponents<DOTweenAnimation>(); //Array of animation components on arrow
				if (secondСompounder.IsNullOrEmpty()) {
					return;
				}

				var secondaryHorizontalDOTweenAnimation =
					secondСompounder.FirstOrDefault(tc =>
						tc.id ==
						"Horizontal"); //Animation component on that arrow object (Horizontal if found, null otherwise)
				var secondaryVerticalDOTweenAnimation =
					secondСompounder.FirstOrDefault(tc =>
						tc.id == "Vertical");
				if (secondaryHorizontalDOTweenAnimation == null || secondaryVerticalDOTweenAnimation == null) {
					return;
				}

				SecondaryHorizontalArrowTween = secondaryHorizontalDOTweenAnimation.tween;
				SecondaryVerticalArrowTween = secondaryVerticalDOTweenAnimation.tween;
				SetArrowPosition(SecondaryArrowRectTransform, false, SecondaryVerticalArrowTween,
					SecondaryHorizontalArrowTween, Model.SecondaryArrowOverride);
			}
		}

		private void SetArrowPosition(RectTransform arrowTransform,
			bool primaryArrow,
			Tween verticalTween,
			Tween horizontalTween,
			PCOnboardingElement overrideObject = null) {
			// With an override object, the arrow sits exactly at that object's world position and
			// no offset math is applied. The secondary arrow's rotations mirror the primary's for
			// Right and Left.
			if (overrideObject != null) {
				arrowTransform.SetPositionAndRotation(overrideObject.transform.position, Quaternion.identity);
				switch (Model.OnboardingElement.ArrowPosition) {
					case EOnboardingArrowPosition.Bottom:
						if (primaryArrow) {
							arrowTransform.Rotate(0, 0, 180);
						}

						verticalTween.PlayForward();
						break;
					case EOnboardingArrowPosition.Right:
						if (primaryArrow) {
							arrowTransform.Rotate(0, 0, 90);
						}
						else {
							arrowTransform.Rotate(0, 0, 270);
						}

						// For this element the secondary arrow's horizontal tween starts half a
						// second later than the primary's.
						if (!primaryArrow && Model.OnboardingElement.ElementID == "Seq_TechTree_MainTechs_UI") {
							horizontalTween.SetDelay(0.5f);
						}

						horizontalTween.PlayForward();
						break;
					case EOnboardingArrowPosition.Left:
						if (primaryArrow) {
							arrowTransform.Rotate(0, 0, 270);
						}
						else {
							arrowTransform.Rotate(0, 0, 90);
						}

						horizontalTween.PlayForward();
						break;
					case EOnboardingArrowPosition.Top:
						// For this element the secondary Top arrow keeps its unrotated
						// orientation.
						if (!primaryArrow && Model.OnboardingElement.ElementID != "Seq_Roads_Options_UI") {
							arrowTransform.Rotate(0, 0, 180);
						}

						verticalTween.PlayForward();
						break;
				}

				return;
			}

			// Offsets are worked out in a 3840-wide reference space and scaled back to the screen.
			// For example, at 1920 wide the scale is 0.5. An element at x=960 becomes 1920 in
			// reference units, the 40-unit gap is added there, and the sum is multiplied by 0.5,
			// giving a 20-pixel gap on screen.
			var scale = Screen.width / 3840f;
			// Reparenting next to the element and copying its anchors and pivot keeps the arrow in
			// the same layout space as the element it points to.
			arrowTransform.parent = OnboardingElement.parent;
			arrowTransform.anchorMax = OnboardingElement.anchorMax;
			arrowTransform.anchorMin = OnboardingElement.anchorMin;
			arrowTransform.pivot = OnboardingElement.pivot;

			switch (Model.OnboardingElement.ArrowPosition) {
				case EOnboardingArrowPosition.Bottom:
					arrowTransform.SetPositionAndRotation(
						new Vector2(OnboardingElement.position.x / scale,
							OnboardingElement.position.y / scale -
							OnboardingElement.rect.height / 2 -
							arrowTransform.pivot.y * arrowTransform.rect.height - 40) *
						scale, Quaternion.identity);
					arrowTransform.rect.Set(arrowTransform.position.x, arrowTransform.position.y, 100, 100);
					arrowTransform.Rotate(new Vector3(0, 0, 180));
					verticalTween.PlayForward();
					break;
				case EOnboardingArrowPosition.Right:
					// For Right, the arrow goes on the element's left side (x minus half the
					// width, minus the arrow's pivot share, minus 40) and is rotated 90 degrees so
					// it points at the element. Left mirrors this on the opposite side.
					arrowTransform.SetPositionAndRotation(
						new Vector2((OnboardingElement.position.x / scale -
									OnboardingElement.rect.width / 2 -
									arrowTransform.pivot.x * arrowTransform.rect.width - 40) * scale,
							OnboardingElement.position.y), Quaternion.identity);
					arrowTransform.rect.Set(OnboardingElement.rect.x, OnboardingElement.rect.y, 100, 100);
					arrowTransform.Rotate(new Vector3(0, 0, 90));
					horizontalTween.PlayForward();
					break;
				case EOnboardingArrowPosition.Left:
					arrowTransform.SetPositionAndRotation(
						new Vector2((OnboardingElement.position.x / scale +
									OnboardingElement.rect.width / 2 +
									arrowTransform.pivot.x * arrowTransform.rect.width + 40) * scale,
							OnboardingElement.position.y), Quaternion.identity);
					arrowTransform.rect.Set(OnboardingElement.rect.x, OnboardingElement.rect.y, 100, 100);
					arrowTransform.Rotate(new Vector3(0, 0, 270));
					horizontalTween.PlayForward();
					break;
				case EOnboardingArrowPosition.Top:
					arrowTransform.SetPositionAndRotation(
						new Vector3(OnboardingElement.position.x / scale,
							OnboardingElement.position.y / scale +
							OnboardingElement.rect.height / 2 +
							arrowTransform.pivot.y * arrowTransform.rect.height + 40) *
						scale, Quaternion.identity);
					arrowTransform.rect.Set(arrowTransform.position.x, arrowTransform.position.y, 100, 100);
					verticalTween.PlayForward();
					break;
			}
		}

		private void SetOnboardingWorldViewActivation(bool active) {
			// With no model or element this stays NoActivation and does nothing. Unknown enum
			// values throw.
			var activationType = EOnboardingWorldViewActivation.NoActivation;
			if (Model && Model.OnboardingElement) {
				activationType = Model.OnboardingElement.WorldViewActivation;
			}

			switch (activationType) {
				case EOnboardingWorldViewActivation.NoActivation:
					break;
				case EOnboardingWorldViewActivation.HighlightObjects:
					SetOnboardingWorldViewHighlightObjects(active);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void SetOnboardingWorldViewHighlightObjects(bool active) {
			// This default applies only when there is no model or element. Otherwise the element's
			// own type is used.
			var objectsType = EOnboardingWorldViewObjectsType.ResourcesAndDerelicts;
			if (Model && Model.OnboardingElement) {
				objectsType = Model.OnboardingElement.WorldViewObjectsType;
			}

			switch (objectsType) {
				case EOnboardingWorldViewObjectsType.Resources:
					WorldObjectController.SetHighlightAllResources(active);
					break;
				case EOnboardingWorldViewObjectsType.Derelicts:
					WorldObjectController.SetHighlightAllDerelicts(active);
					break;
				case EOnboardingWorldViewObjectsType.ResourcesAndDerelicts:
					WorldObjectController.SetHighlightAllResources(active);
					WorldObjectController.SetHighlightAllDerelicts(active);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		//Called when clicking on the button that returns the correct state (Prefab > Expanded > Message Information Group > Ok Button)
		public void OnClosingButton() {
			EventPlayMessageExitAnimation?.Invoke();
			// The background fades only when this is the last sequence, so chained steps keep the
			// overlay up.
			if (Model.NextSequence == null) {
				EventPlayBackgroundFadeOutAnimation?.Invoke();
			}

			StartCoroutine(CloseSequence());
		}

		//Called when one of the elements with special closing behaviour is pressed
		private IEnumerator CloseSequence() {
			yield return new WaitForSecondsRealtime(1f);
			if (ClosingButton != null) {
				ClosingButton.onClick.RemoveListener(OnClosingButton);
			}

			if (Model != null) {
				SetOnboardingWorldViewActivation(false);
				ClearElementCanvasValues();
				OnboardingSequenceManager.GetState().CloseCurrent(Model.ID);
			}
			InputManager.ResetInputContext();
		}
		
		//Called when clicking on the skip onboarding button
		public void OnSkipOnboardingButton() {
			OnboardingSequenceManager.GetState().SkipFullSequence();
			InputManager.ResetInputContext();
			DetachFromClosingButton();
		}
		
		public void OnDisableTutorialsButton() {
			OnboardingSequenceManager.GetState().SkipOnboarding();
			InputManager.ResetInputContext();
			DetachFromClosingButton();
		}

		/// <summary>
		/// Each handler removes its own listener before closing, so a second value change cannot
		/// start CloseSequence again.
		/// </summary>
		private void OnClosingToggle(bool toggle) {
			ClosingToggle.onValueChanged.RemoveListener(OnClosingToggle);
			OnClosingButton();
		}

		private void OnClosingDropdown(int value) {
			ClosingDropdown.onValueChanged.RemoveListener(OnClosingDropdown);
			OnClosingButton();
		}

		private void OnClosingInputField(string value) {
			ClosingInputField.onEndEdit.RemoveListener(OnClosingInputField);
			OnClosingButton();
		}

		private void AttachToClosingButton() {
			if (Model.ClosingOnboardingElement == null) {
				return;
			}

			// Only Button, Toggle, Dropdown and InputField get a listener. Any other click handler
			// matches no case, so nothing is attached.
			var pointerClickHandler = Model.ClosingOnboardingElement.GetComponent<IPointerClickHandler>();
			if (pointerClickHandler == null) {
				// Without a clickable component the step could never be closed by the user, so it
				// is closed at once.
				Debug.LogError(
					$"Sequence {Model.ID} has an element that should close it, but that element does not have IPointerClickHandler Component (Button, Toggle etc.)! Since it would be impossible to close it, it will close by itself now.");
				OnboardingSequenceManager.GetState().CloseCurrent(Model.ID);
				return;
			}

			switch (pointerClickHandler) {
				case Button _: {
					ClosingButton = (Button)pointerClickHandler;
					ClosingButton.onClick.AddListener(OnClosingButton);
					break;
				}
				case Toggle _: {
					ClosingToggle = (Toggle)pointerClickHandler;
					ClosingToggle.onValueChanged.AddListener(OnClosingToggle);
					break;
				}
				case Dropdown _: {
					ClosingDropdown = (Dropdown)pointerClickHandler;
					ClosingDropdown.onValueChanged.AddListener(OnClosingDropdown);
					break;
				}
				case InputField _: {
					ClosingInputField = (InputField)pointerClickHandler;
					ClosingInputField.onEndEdit.AddListener(OnClosingInputField);
					break;
				}
			}
		}

		private void DetachFromClosingButton() {
			if (ClosingButton != null) {
				ClosingButton.onClick.RemoveListener(OnClosingButton);
				ClosingButton = null;
			}

			if (ClosingToggle != null) {
				ClosingToggle.onValueChanged.RemoveListener(OnClosingToggle);
				ClosingToggle = null;
			}

			if (ClosingDropdown != null) {
				ClosingDropdown.onValueChanged.RemoveListener(OnClosingDropdown);
				ClosingDropdown = null;
			}

			if (ClosingInputField != null) {
				ClosingInputField.onEndEdit.RemoveListener(OnClosingInputField);
				ClosingInputField = null;
			}
		}
		
		/// <summary>
		/// Caches the screen size each time the view is enabled.
		/// </summary>
		private void OnEnable() {
			ResolutionHeight = Screen.height;
			ResolutionWidth = Screen.width;
		}

		private readonly Dictionary<EOnboardingMessagePosition, OnboardingWindowPosition> MessagePositionDictionary =
			new Dictionary<EOnboardingMessagePosition, OnboardingWindowPosition> {
				{
					EOnboardingMessagePosition.TopLeft,
					new OnboardingWindowPosition(0f, 1f, 100, -100)
				},
				{
					EOnboardingMessagePosition.TopCenter,
					new OnboardingWindowPosition(0.5f, 1f, 0f, -100f)
				},
				{
					EOnboardingMessagePosition.TopRight,
					new OnboardingWindowPosition(1f, 1f, -100f, -100f)
				},
				{
					EOnboardingMessagePosition.LeftCenter,
					new OnboardingWindowPosition(0, 0.5f, 100, 0)
				},
				{
					EOnboardingMessagePosition.Middle,
					new OnboardingWindowPosition(0.5f, 0.5f, 0, 0)
				},
				{
					EOnboardingMessagePosition.RightCenter,
					new OnboardingWindowPosition(1f, 0.5f, -100f, 0)
				},
				{
					EOnboardingMessagePosition.LeftBottom,
					new OnboardingWindowPosition(0, 0, 100, 100)
				},
				{
					EOnboardingMessagePosition.BottomCenter,
					new OnboardingWindowPosition(0.5f, 0, 0f, 100f)
				},
				{
					EOnboardingMessagePosition.RightBottom,
					new OnboardingWindowPosition(1f, 0, -100f, 100f)
				},
			};

		private bool WasCanvasPresent = true;

		[MVVMBiding]
		public bool IsCameraSequenceActive => Model && Model.OnboardingSequence.ID == "Seq_Camera_Movement";
	}
}
