/*
 * Builds a structure's display title and adds a fog-of-war prefix while the structure's center
 * tile is hidden. The model supplies a structure instance, a building or a road. The title comes
 * from the first of these that is present. Set subscribes Refresh to the center tile's visibility
 * event, so bound views re-read the title whenever visibility changes. OnDisable and each new Set
 * remove that subscription from the previous model.
 */
using System.Text;
using VM.MVVM;
using Zenject;
using PC.Extensions;
using PC.TerrainGrid;

namespace PC.ViewModels
{
    public class PCStructureVisibilityDependantInfoViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
    {
        [Inject] private PCDefaults Defaults;

        private PCStructureInstance StructureInstance => Model?.ProvideStructureInstance;
        private PCBuilding Building => Model?.ProvideBuilding;
        private Logistics.PCLogisticRoad Road => Model?.ProvideRoad;

        /// <summary>
        /// Unbinding runs before Model is replaced, because UnbindFromEvents reads the old Model to
        /// find the tile it subscribed to. A null model is stored without raising a change
        /// notification.
        /// </summary>
        public override void Set(IStructureDetailsProvider model)
        {
            UnbindFromEvents();

            Model = model;

            if (model == null)
            {
                return;
            }

            InvokeEventModelViewChanged();

            if (StructureInstance && StructureInstance.CenterTile != null)
            {
                StructureInstance.CenterTile.VisibilityController.EventVisibilityChanged -= Refresh;
                // Removing the handler before adding it keeps a repeated Set with the same model
                // from subscribing Refresh twice.
                StructureInstance.CenterTile.VisibilityController.EventVisibilityChanged += Refresh;
            }
        }


        private void UnbindFromEvents()
        {
            if (Model != null && StructureInstance && StructureInstance.CenterTile != null && StructureInstance.CenterTile.VisibilityController != null)
            {
                StructureInstance.CenterTile.VisibilityController.EventVisibilityChanged -= Refresh;
            }
        }

        private void OnDisable()
        {
            UnbindFromEvents();
            Model = null;
        }

        /// <summary>
        /// Both arguments are ignored; any visibility change on the tile re-notifies every binding.
        /// </summary>
        private void Refresh(PCTerrainGridTile _, PCTerrainGridTileVisibilityController.Visibility __)
        {
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public string StructureTitleWithVisibilityInfoPrefix
        {
            get
            {
                StringBuilder titleWithPrefix = new StringBuilder();

                if (StructureInstance)
                {
                    // The prefix is skipped while the structure has a constructing command, even
                    // if its tile is still hidden.
                    if (StructureInstance.CenterTile.IsHiddenInFogOfWar && StructureInstance.GetConstructingCommand() == null)
                    {
                        titleWithPrefix.Append(Defaults.Data.UnexploredLocalizationPrefix);
                        titleWithPrefix.Append(" ");
                    }

                    titleWithPrefix.Append(StructureInstance.GetNameKey().GetTranslationFromId());
                }
                else if (Building)
                {
                    titleWithPrefix.Append(Building.GetNameKey().GetTranslationFromId());
                }
                else
                {
                    // With no structure instance, building or road, the title is an empty string.
                    titleWithPrefix.Append(Road ? Road.GetNameKey().GetTranslationFromId() : "");
                }

                return titleWithPrefix.ToString();
            }
        }
    }
}
