/*
 * Holds one construction or deconstruction task as either a single structure content or a group of
 * contents, and derives the structure instance and logistic priority from whichever is set. A
 * non-empty group takes precedence, and the value then comes from the first element the set
 * enumerates; otherwise StructureContent is used.
 */
using PC.Buildings;
using PC.Logistics;
using System.Collections.Generic;
using System.Linq;

namespace PC.ViewModels
{
    public class PCConstructionTaskModel : PCStorageTaskModelWithPriority
    {
        public HashSet<PCStructureContent> StructureContentGroup;
        public PCStructureContent StructureContent;
        /// <summary>
        /// Builds a new set on every read. Each content in the group adds one instance, so contents
        /// that share an instance collapse into one entry. The set is empty when the group is null
        /// or empty.
        /// </summary>
        public HashSet<PCStructureInstance> StructureInstanceGroup
        {
            get
            {
                HashSet<PCStructureInstance> structureInstances = new HashSet<PCStructureInstance>();

                if (StructureContentGroup.IsNullOrEmpty()) return structureInstances;

                foreach (var content in StructureContentGroup)
                {
                    structureInstances.Add(content.GetStructureInstance());
                }
                return structureInstances;
            }
        }
        /// <summary>
        /// Null only when there is no group and StructureContent is unset or a destroyed Unity
        /// object, since its implicit bool conversion is false.
        /// </summary>
        public PCStructureInstance StructureInstance
        {
            get
            {
                if (StructureContentGroup.IsNullOrEmpty())
                {
                    if (!StructureContent)
                        return null;
                    else
                    return StructureContent.GetStructureInstance();
                }
                else
                    return StructureContentGroup.First().GetStructureInstance();
            }
        }
        /// <summary>
        /// PCStructureContentViewModel uses this as the starting group size: progress is (initial
        /// minus current count) divided by initial.
        /// </summary>
        public int StructureContentGroupCountInitial;
        public ITaskType TaskType;
        public enum ITaskType { ConstructionCommand, FoundationConstruction }
        public override PCLogisticPriority GetLogisticPriority() => LogisticPriority;
        /// <summary>
        /// Only construction and deconstruction commands carry a priority; any other content type,
        /// or no content, yields null.
        /// </summary>
        private PCLogisticPriority LogisticPriority
        {
            get
            {
                PCStructureContent structureContent = StructureContentGroup.IsNullOrEmpty() ? StructureContent : StructureContentGroup.First();
                if (structureContent is PCConstructionCommand constructionCommand) return constructionCommand.LogisticPriority;
                if (structureContent is PCDeconstructionCommand deconstructionCommmand) return deconstructionCommmand.LogisticPriority;

                return null;
            }
        }

    }
}
