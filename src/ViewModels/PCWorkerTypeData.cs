/*
 * Bundles a citizen workforce, its cluster citizen manager and its skill slots into one object.
 * All three are set once by the constructor and have private setters.
 */
using PC.Citizens;


namespace PC.ViewModels
{
    public class PCWorkerTypeData
    {
        public PCCitizenWorkforce Workforce { get; private set; }
        public PCClusterCitizenManager ClusterCitizenManager { get; private set; }
        public PCCitizenWorkforceSkillSlots WorkforceSkillSlots { get; private set; }


        public PCWorkerTypeData(PCCitizenWorkforce workforce, PCClusterCitizenManager clusterCitizenManager, PCCitizenWorkforceSkillSlots workforceSkillSlots)
        {
            Workforce = workforce;
            ClusterCitizenManager = clusterCitizenManager;
            WorkforceSkillSlots = workforceSkillSlots;
        }
    }
}
