/*
 * Plain data holder for one quest condition's text and fulfilled flag.
 */
using VM;

namespace PC
{
    [JsonIgnoreSerialization]
    public class PCConditionDescriptionModel
    {
        public string ObjectiveDescription;

        public bool IsObjectiveFulfilled;
    }
}
