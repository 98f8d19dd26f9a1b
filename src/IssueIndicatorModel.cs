/*
 * Names one issue to show, optionally scoped to a tribe.
 */
using PC.Citizens;
using VM;

namespace PC
{
    [JsonIgnoreSerialization]
    public class IssueIndicatorModel
    {
        public PCCitizenTribe TribeModel;

        public string IssuePrefixId;

        public string IssueId;
    }
}
