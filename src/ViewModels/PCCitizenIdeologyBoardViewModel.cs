/*
 * Drives a tribe ideology board: it shows the tribe's combined ideology name, emblem, tooltip text
 * and two ideology instances, and places a marker cell on a grid through two anchor values. Set
 * looks up the four axis ideologies by ID, then stores the tribe through base.Set, then computes
 * AnchorMin and AnchorMax. The anchors read Model through the main and secondary instance
 * properties, so that step must come after the model is set.
 */
using PC.Citizens;
using PC.Extensions;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCCitizenIdeologyBoardViewModel
        : MVVMGenericDefaultViewModel<PCCitizenTribe>
	{
        [Inject]
        private PCCitizenManager CitizenManager;

        /// <summary>
        /// Number of cells along the horizontal axis; the 0..1 anchor range is split into this many
        /// equal slices.
        /// </summary>
        [SerializeField]
        private int XAxisRange = 5;

        [SerializeField]
        private int YAxisRange = 5;

        [MVVMBiding]
        public string TribeIdeologyString =>
            Model.TribeIdeologyManager.IdeologyCombination
                .GetIdeologiesCombinedNameKey(Model.TribeIdeologyManager.HasRadicalIdeologyCombination)
                .GetTranslationFromId();

        [MVVMBiding]
        public Sprite TribeEmblem =>
            Model.EmblemIcon;

        /// <summary>
        /// Returns the manager's main ideology unless it is flagged not to be shown as main, in
        /// which case the secondary ideology takes the main slot; SecondaryIdeologyInstance mirrors
        /// this test, so the two swap together.
        /// </summary>
        [MVVMBiding]
        public PCCitizenIdeologyInstance MainIdeologyInstance
        {
            get
            {
                var mainIdeology = Model.TribeIdeologyManager.GetMainIdeology();
                if (mainIdeology.ShouldBeDisplayedAsMain)
                    return mainIdeology;
                return Model.TribeIdeologyManager.GetSecondaryIdeology();
            }
        }

        [MVVMBiding]
        public PCCitizenIdeologyInstance SecondaryIdeologyInstance
        {
            get
            {
                var secondaryIdeology = Model.TribeIdeologyManager.GetSecondaryIdeology();
                if (!secondaryIdeology.ShouldBeDisplayedAsMain)
                    return secondaryIdeology;
                return Model.TribeIdeologyManager.GetMainIdeology();
            }
        }

        [MVVMBiding]
        public string IdeologiesCombinedDescriptionForTooltip =>
            Model.TribeIdeologyManager.IdeologyCombination
                .GetIdeologiesCombinedDescriptionKey()
                .GetTranslationFromId();

        [MVVMBiding]
        public string GeneralDescription =>
            LocalizationStaticKeys.IDEOLOGIES_GeneralDescription
                .GetTranslationFromId();

        [MVVMBiding]
        public PCCitizenIdeology NewWorldIdeology { get; set; }
        [MVVMBiding]
        public PCCitizenIdeology OldWorldIdeology { get; set; }
        [MVVMBiding]
        public PCCitizenIdeology AutocracyIdeology { get; set; }
        [MVVMBiding]
        public PCCitizenIdeology LibertyIdeology { get; set; }

        [MVVMBiding]
        public Vector2 AnchorMin { get; set; }
        [MVVMBiding]
        public Vector2 AnchorMax { get; set; }

        public override void Set(PCCitizenTribe model)
        {
            CitizenManager.TryGetIdeologyById("NewWorld", out PCCitizenIdeology newWorldIdeology);
            NewWorldIdeology = newWorldIdeology;
            CitizenManager.TryGetIdeologyById("OldWorld", out PCCitizenIdeology oldWorldIdeology);
            OldWorldIdeology = oldWorldIdeology;
            CitizenManager.TryGetIdeologyById("Autocracy", out PCCitizenIdeology autocracyIdeology);
            AutocracyIdeology = autocracyIdeology;
            CitizenManager.TryGetIdeologyById("Liberty", out PCCitizenIdeology libertyIdeology);
            LibertyIdeology = libertyIdeology;
            base.Set(model);
            CalculatePositionOnBoard();
        }

        private void CalculatePositionOnBoard()
        {
            // Turns the two ideology values into one grid cell. With XAxisRange 5, oldOffsetMin is
            // (4 / 2) * -1 = -2 and sliceX is 0.2; a main ideology other than OldWorld with Value
            // 1 gives (1 + 2) * 0.2 = 0.6 to 0.8, while OldWorld with Value 2 is negated to (-2 +
            // 2) * 0.2 = 0 to 0.2. The Y axis works the same way, with Autocracy as the negated
            // side.
            var oldOffsetMin = (XAxisRange - 1) / 2 * -1;
            var autocracyOffsetMin = (YAxisRange - 1) / 2 * -1;
            var sliceX = 1f / XAxisRange;
            var sliceY = 1f / YAxisRange;

            var mainOffsetMultiplier = MainIdeologyInstance.name == "OldWorld" ? -1 : 1;
            var secondaryOffsetMultiplier = SecondaryIdeologyInstance.name == "Autocracy" ? -1 : 1;
            var anchorMinX = (mainOffsetMultiplier * MainIdeologyInstance.Value - oldOffsetMin) * sliceX;
            var anchorMaxX = anchorMinX + sliceX;
            var anchorMinY = (secondaryOffsetMultiplier * SecondaryIdeologyInstance.Value - autocracyOffsetMin) * sliceY;
            var anchorMaxY = anchorMinY + sliceY;

            AnchorMin = new Vector2(anchorMinX, anchorMinY);
            AnchorMax = new Vector2(anchorMaxX, anchorMaxY);
        }
    }
}
