/*
 * Shows tips in an endless fade-and-slide loop, swapping the tip while it is hidden.
 * StartShowingTips and RegisterNextRandomTipGeneration must both be called before the object is
 * enabled. OnEnable builds the loop only when showing is allowed, and each pass ends by invoking
 * the registered callback to load the next tip. OnDisable kills the loop and withdraws the
 * permission, so every new enable needs StartShowingTips again.
 */
using DG.Tweening;
using System;
using PC.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using VM;
using VM.MVVM;
using PC.SaveLoad;
using PC.Mods;

namespace PC.ViewModels
{
    public class PCTipsAndTricksViewModel : MVVMGenericDefaultViewModel<PCTipsAndTricksModel>
    {
        [SerializeField] private CanvasGroup MainCanvasGroup;
        [SerializeField] private RectTransform MainRect;

        [SerializeField, Header("Animations params")] private Ease CanvasFadeInEaseType = Ease.InQuint;
        [SerializeField] private Ease MainRectFadeInMoveYEasyType = Ease.OutQuad;
        [SerializeField] private Ease MainRectFadeOutMoveYEasyType = Ease.OutQuint;
        [SerializeField] private float MainRectFadeInMoveYDelay = 0f;
        [SerializeField] private float MainRectFadeOutMoveYDelay = 0f;

        private Action GetNextRandomTip;
        private bool CanShowTips;

        [MVVMBidingAttribute] public string TipHeader
        {
            // Translated on every read, so a changed model shows its new text once the bindings
            // refresh.
            get { return Model.TipHeaderKey.GetTranslationFromId(); }
        }

        [MVVMBidingAttribute] public string TipContent
        {
            get { return Model.TipContentKey.GetTranslationFromId(); }
        }

        [MVVMBidingAttribute] public bool TipValid
        {
            get { return Model.TipValid; }
        }

        public void StartShowingTips()
        {
            CanShowTips = true;
        }

        public void RegisterNextRandomTipGeneration(Action getNextRandomTip)
        {
            GetNextRandomTip = getNextRandomTip;
        }

        private Sequence MainSequence;

        private void OnEnable()
        {
            if (!CanShowTips)
            {
                return;
            }

            MainCanvasGroup.alpha = 0f;
            MainRect.localPosition = new Vector3(0, -50, 0);

            // SetUpdate(true) makes the tweens ignore Time.timeScale, so the loop keeps running
            // while the game is paused; a loop count of -1 repeats until the sequence is killed.
            MainSequence = DOTween.Sequence().SetUpdate(true).SetLoops(-1);
            MainSequence.Append(MainCanvasGroup.DOFade(1, 0.4f).SetUpdate(true).SetDelay(0.5f).SetEase(CanvasFadeInEaseType));
            MainSequence.Join(MainRect.DOLocalMoveY(0f, 1.2f).SetUpdate(true).SetDelay(MainRectFadeInMoveYDelay).SetEase(MainRectFadeInMoveYEasyType));
            // Each pass ends with a fade-out after the on-screen pause. Once the tip is hidden,
            // the next tip is loaded and the alpha and position are reset to the hidden start the
            // first pass began from.
            MainSequence.Append(MainCanvasGroup.DOFade(0, 0.5f).SetUpdate(true).SetDelay(6f).OnComplete(() => 
            {
                // Change data during animation
                GetNextRandomTip.Invoke();
                MainCanvasGroup.alpha = 0f;
                MainRect.localPosition = new Vector3(0, -50, 0);
            }));
            MainSequence.Join(MainRect.DOLocalMoveY(50f, 1f).SetUpdate(true).SetDelay(MainRectFadeOutMoveYDelay).SetEase(MainRectFadeOutMoveYEasyType));
        }

        private void OnDisable()
        {
            CanShowTips = false;
            MainSequence?.Kill();
        }
    }
}
