/*
 * Holds one tip: header and content translation keys plus a validity flag.
 */
using PC.Extensions;
using UnityEngine;

namespace PC.ViewModels
{
    public class PCTipsAndTricksModel
    {
        public bool TipValid;
        public string TipHeaderKey;
        public string TipContentKey;
    }
}
