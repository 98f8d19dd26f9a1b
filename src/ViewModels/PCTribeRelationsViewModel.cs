/*
 * Drives a tribe panel for one tribe (the Model) with three views chosen by WindowState: summary,
 * relations with another tribe, and leader change. Set binds to a new tribe: it forces a relations
 * recount, subscribes to every tribe's active-state event and loads the leader's character images,
 * releasing them on unbind or disable. TribeSelectedInWindow names the other tribe; setting it
 * redraws the relation-change arrow, whose length scales with the rectangle's diagonal. Most
 * bindings read the model on each access and nothing is cached, so InvokeEventModelViewChanged is
 * what makes the view pick up changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;
using PC.Actors;
using PC.Citizens;
using PC.Extensions;

namespace PC.ViewModels
{
    public class PCTribeRelationsViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {

        #region Model Data Binding

        [MVVMBiding]
        public string TribeName { get { return Model.GetName(); } }
        [MVVMBiding]
        public string TribeDescription { get { return Model.GetDescriptionKey().GetTranslationFromId(); } }

        [MVVMBiding]
        public Color TribeColor { get { return Model.MainColor; } }

        [MVVMBiding]
        public string TribeLeaderName { get { return TribeLeader.Name; } }

        [MVVMBiding]
        public string TribeLeaderDescription => TribeLeader.Actor.Actor.Asset.Data.FluffKey.GetTranslationFromId();
        [MVVMBiding]
        public PCCitizenLeader TribeLeader => Model.TribeLeader;
        [MVVMBiding]
        public Sprite TribeLogo => Model.EmblemIcon;

        /// <summary>
        /// Falls back to the leader's icon when no character image is assigned.
        /// </summary>
        [MVVMBiding]
        public Sprite TribeLeaderCharacterPicture => !TribeLeader.CharacterImage ? TribeLeader.Icon : TribeLeader.CharacterImage;
        [MVVMBiding]
        public bool TribeForRelationSelected { get { return TribeSelectedForInfo && Model != TribeSelectedForInfo; } }
        [MVVMBiding]
        public PCCitizenTribe TribeModel => Model;

        #endregion

        #region Relations view bindings

        [SerializeField]
        private Image BrotherhoodArcImage;
        [SerializeField]
        private Image FriendshipArcImage;
        [SerializeField]
        private Image NeutralArcImage;
        [SerializeField]
        private Image ReluctanceArcImage;
        [SerializeField]
        private Image HostileArcImage;

        [SerializeField]
        private RectTransform RelationChangeIndicator;
        [SerializeField]
        private float PositiveRelationChangeIndicatorRotation;
        [SerializeField]
        private float NegativeRelationChangeIndicatorRotation;

        #endregion


        #region Tribe Change bindings

        [Inject]
        private PCCitizenManager CitizenManager;

        [MVVMBiding]
        public PCCitizenTribe TribeSelectedInWindow
        {
            get => _TribeSelectedInWindow;
            // Setting the tribe redraws the relation-change arrow at once.
            set
            {
                _TribeSelectedInWindow = value;
                SetRelationChangeIndicatorTransform();
            }
        }

        [MVVMBiding]
        public PCTribeToTribeModel TribeToTribeModel
        {
            get
            {
                // The same shared instance is returned each time; when the selected tribe equals
                // this tribe, the pair keeps its previous values.
                if (TribeSelectedInWindow != TribeModel)
                {
                    _TribeToTribe.Tribe1 = TribeSelectedInWindow;
                    _TribeToTribe.Tribe2 = TribeModel;
                }
                return _TribeToTribe;
            }
        }

        [MVVMBiding]
        public bool HasMultipleTribes => CitizenManager.GetActiveTribes().Count > 1;

        #endregion

        [MVVMBiding]
        public bool ShowTribePopulationAndIdeology => TribeInfoWindowEnabled || ChangeLeaderWindowEnabled;

        [MVVMBiding]
        public bool TribeInfoWindowEnabled => WindowState == WindowState.TribeSummaryView;
        [MVVMBiding]
        public bool TribeRelationsWindowEnabled => WindowState == WindowState.RelationsView;
        [MVVMBiding]
        public bool ChangeLeaderWindowEnabled => WindowState == WindowState.ChangeLeaderView;

        [MVVMBiding]
        public PCCitizenTribe TribeSelectedForInfo { get; set; }
        [MVVMBiding]
        public string TribeIdeologyString => Model.TribeIdeologyManager.IdeologyCombination.GetIdeologiesCombinedNameKey(Model.TribeIdeologyManager.HasRadicalIdeologyCombination).GetTranslationFromId();
        [MVVMBiding]
        public Sprite MainIdeologyLogo => MainIdeologyInstance.GetIcon();
        [MVVMBiding]
        public Sprite SecondaryIdeologyLogo => SecondaryIdeologyInstance.GetIcon();
        [MVVMBiding]
        public string Population => Model.TribeCitizensManager.GetTotalCitizensCount(false).ToString();

        [MVVMBiding]
        public string WindowStateButtonTextContent => (TribeRelationsWindowEnabled)
            ? LocalizationStaticKeys.TRIBEPANEL_Button_ShowTribeSummary.GetTranslationFromId()
            : LocalizationStaticKeys.TRIBEPANEL_Button_ShowTribeRelations.GetTranslationFromId();

        [MVVMBiding]
        public string ChangeLeaderButtonContent => (ChangeLeaderWindowEnabled)
           ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TribeViewKeepLeaderHeader.GetTranslationFromId()
           : LocalizationStaticKeys.TRIBEPANEL_ChangeLeader_Button.GetTranslationFromId();

        [MVVMBiding]
        public PCCitizenIdeologyInstance MainIdeologyInstance
        {
            get
            {
                var ideology = Model.TribeIdeologyManager.GetMainIdeology();
                // Returns the main ideology if it is flagged for display as main, otherwise the
                // secondary one.
                return ideology.ShouldBeDisplayedAsMain ? ideology : Model.TribeIdeologyManager.GetSecondaryIdeology();
            }
        }

        [MVVMBiding]
        public PCCitizenIdeologyInstance SecondaryIdeologyInstance
        {
            get
            {
                var ideology = Model.TribeIdeologyManager.GetSecondaryIdeology();
                // Returns the main ideology when the secondary is flagged for display as main,
                // otherwise the secondary. When neither is flagged, both this and
                // MainIdeologyInstance return the secondary ideology.
                return ideology.ShouldBeDisplayedAsMain ? Model.TribeIdeologyManager.GetMainIdeology() : ideology;
            }
        }

        [MVVMBiding]
        public bool ShowChangeViewButtons => !ChangeLeaderWindowEnabled
                ? CitizenManager.GetTribes().Where(tribe => tribe.IsUnlocked).ToList().Count > 1
                : false;

        [MVVMBiding]
        public List<PCCitizenLeader> LeaderCandidates => Model.TribeLeaderManager.GetLeadersPool(true);
        [MVVMBiding]
        public string IdeologiesCombinedDescriptionForTooltip => Model.TribeIdeologyManager.IdeologyCombination.GetIdeologiesCombinedDescriptionKey().GetTranslationFromId();

        public PCCitizenLeader LeaderSelectedOnCarousel { get; private set; }

        public WindowState WindowState { get; set; }


        public override void Set(PCCitizenTribe model)
        {
            BindToModel(model);

            // The arrow is drawn only once a comparison tribe has been chosen.
            if (TribeSelectedInWindow != null)
                SetRelationChangeIndicatorTransform();

            InvokeEventModelViewChanged();
        }

        private void BindToModel(PCCitizenTribe model)
        {
            // A null model or the already bound tribe leaves every subscription and image as it
            // is.
            if (model == null)
                return;
            if (Model == model)
                return;
            // Drops the previous tribe's event handlers and images before the new ones are
            // attached.
            UnbindFromModel();

            CitizenManager.TribeRelationManager.ForceRelationsRecount();

            // Every tribe, not only the bound one, triggers an image reload and redraw when its
            // active state changes.
            CitizenManager.GetTribes().ForEach(tribe => tribe.EventActiveStateChanged += RefreshAndReloadImages);

            Model = model;

            if (Model && Model.TribeLeader && Model.TribeLeader.Actor)
                LoadActorImages(Model.TribeLeader.Actor);

        }

        private PCActorInstance _CachedTribeLeaderActor;
        /// <summary>
        /// The view model is passed as owner, and ReleaseImages receives the same owner. The actor
        /// is cached so the release targets the actor that was loaded, even if the tribe's leader
        /// changes later.
        /// </summary>
        private void LoadActorImages(PCActorInstance actor)
        {
            actor.Actor.Asset.LoadCharacterImages(this);
            _CachedTribeLeaderActor = actor;
        }

        private void ReleaseActorImages(PCActorInstance actor)
        {
            actor.Actor.Asset.ReleaseImages(this);
            _CachedTribeLeaderActor = null;
        }

        private PCTribeToTribeModel _TribeToTribe = new PCTribeToTribeModel();
        private PCCitizenTribe _TribeSelectedInWindow;

        public void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Releases the cached leader images and loads the current leader's images, so a leader
        /// swap shows the new portrait.
        /// </summary>
        private void RefreshAndReloadImages(PCCitizenTribe a)
        {
            if (_CachedTribeLeaderActor)
                ReleaseActorImages(_CachedTribeLeaderActor);

            if (Model && Model.TribeLeader && Model.TribeLeader.Actor)
                LoadActorImages(Model.TribeLeader.Actor);

            InvokeEventModelViewChanged();
        }

        private void UnbindFromModel()
        {
            if (!Model)
                return;
            if (_CachedTribeLeaderActor)
                ReleaseActorImages(_CachedTribeLeaderActor);
            // Unsubscribes through the tribe list as returned now, mirroring the subscription made
            // in BindToModel.
            CitizenManager.GetTribes().ForEach(tribe => tribe.EventActiveStateChanged -= RefreshAndReloadImages);
            Model = null;
        }

        private void OnDisable()
        {
            UnbindFromModel();
            Model = null;
            if (RelationChangeIndicator != null)
                RelationChangeIndicator.SetPositionAndRotation(RelationChangeIndicator.position, Quaternion.identity);
        }

        private float RectDiagnoal;

        public void HighlightRelationshipArc(bool highlight)
        {
            // Does nothing unless all five arc images are assigned.
            if (BrotherhoodArcImage == null ||
                FriendshipArcImage == null ||
                NeutralArcImage == null ||
                ReluctanceArcImage == null ||
                HostileArcImage == null)
            {
                return;
            }

            // The relation is read from Tribe1's side toward Tribe2, using the pair built by
            // TribeToTribeModel.
            var currentRelation = TribeToTribeModel.Tribe1.GetRelations()[TribeToTribeModel.Tribe2].CurrentRelationLevel;

            // Levels 0 to 4 run from hostile to brotherhood. Only the arc for the current level
            // changes: its alpha becomes 1 or 0 and its colour channels stay the same. Any other
            // level changes nothing.
            switch (currentRelation)
            {
                case 0:
                    HostileArcImage.color = new Color(HostileArcImage.color.r, HostileArcImage.color.g, HostileArcImage.color.b, highlight ? 1 : 0);
                    break;
                case 1:
                    ReluctanceArcImage.color = new Color(ReluctanceArcImage.color.r, ReluctanceArcImage.color.g, ReluctanceArcImage.color.b, highlight ? 1 : 0);
                    break;
                case 2:
                    NeutralArcImage.color = new Color(NeutralArcImage.color.r, NeutralArcImage.color.g, NeutralArcImage.color.b, highlight ? 1 : 0);
                    break;
                case 3:
                    FriendshipArcImage.color = new Color(FriendshipArcImage.color.r, FriendshipArcImage.color.g, FriendshipArcImage.color.b, highlight ? 1 : 0);
                    break;
                case 4:
                    BrotherhoodArcImage.color = new Color(BrotherhoodArcImage.color.r, BrotherhoodArcImage.color.g, BrotherhoodArcImage.color.b, highlight ? 1 : 0);
                    break;
            }
        }

        private void SetRelationChangeIndicatorTransform()
        {
            var rect = GetComponent<RectTransform>();
            // Nothing is drawn when no tribe is bound, when the chosen tribe is the bound one, or
            // when either transform is missing.
            if (rect == null || RelationChangeIndicator == null || Model == null || TribeSelectedInWindow == Model)
                return;

            // The diagonal of this panel's rectangle: a 300 by 400 rect gives 500.
            RectDiagnoal = Mathf.Sqrt(Mathf.Pow(rect.rect.height, 2) + Mathf.Pow(rect.rect.width, 2));

            // The last change is read from the selected tribe's relation toward this tribe and
            // rounded to an int.
            var changeValue = (int)Mathf.RoundToInt(TribeSelectedInWindow.GetRelations()[Model].GetLastChange());
            // The arrow's height is |change| percent of the diagonal: a change of 20 on a 500
            // diagonal gives 100. The width is kept.
            RelationChangeIndicator.sizeDelta = new Vector2(RelationChangeIndicator.sizeDelta.x, Mathf.Abs(changeValue * RectDiagnoal / 100));
            // Rotation is reset first, so each redraw sets an absolute angle instead of adding to
            // the last one.
            RelationChangeIndicator.SetPositionAndRotation(RelationChangeIndicator.position, Quaternion.identity);
            // A change of zero gets the negative rotation.
            if (changeValue > 0)
                RelationChangeIndicator.Rotate(new Vector3(0, 0, PositiveRelationChangeIndicatorRotation));
            else
                RelationChangeIndicator.Rotate(new Vector3(0, 0, NegativeRelationChangeIndicatorRotation));
        }
    }
}
