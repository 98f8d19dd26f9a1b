/*
 * Shared base for the rows of the storage task lists. It exposes the first and last position flags
 * set by the list builder and priority values read from an optional PCLogisticPriority.
 */
using PC.Logistics;
using UnityEngine;
using PC.DataWithConditions;

namespace PC.ViewModels
{
    public abstract class PCStorageTaskModelWithPriority 
    {
        public bool IsLastOnList;
        public bool IsFirstOnList;
        public int CurrentTopPriorityValue
        {
            get
            {
                // A row without a logistic priority reports 0 for both this value and Priority.
                if( ! GetLogisticPriority()) return 0;
               
                return GetLogisticPriority().GetTopPriorityValue;
            }
        }
        public int Priority
        {
            get
            {
                if( ! GetLogisticPriority()) return 0;
                
                return GetLogisticPriority().GetPriority();
            }
        }
        public abstract PCLogisticPriority GetLogisticPriority();
        /// <summary>
        /// This is true only when a priority exists and a priority move has marked its top priority
        /// as modified.
        /// </summary>
        public bool PlayPriorityChangedAnimationOnEnable => (GetLogisticPriority() && GetLogisticPriority().TopPriorityModified);
    }
}
