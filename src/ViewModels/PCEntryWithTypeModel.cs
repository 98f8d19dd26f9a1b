/*
 * Holds one entry's text and its category, which stays Neutral unless set otherwise.
 */
namespace PC.ViewModels
{
    public class PCEntryWithTypeModel
    {
        public enum EntryType
        {
            Negative = 0,
            Positive = 1,
            Neutral = 2
        }

        public string EntryTextContent;
        public EntryType EntryTextType = EntryType.Neutral;

    }
}
