namespace Intuit.Dalvevik.Wte.Service.Editing
{
    /// <summary>
    /// The editing rule of an input field: its kind and its pattern (a date or digit mask, a
    /// character class, or a numeric spec such as "2:," for two decimals with grouping).
    /// </summary>
    public class EditingDescriptor
    {
        public enum Type
        {
            Date,
            Character,
            SSN,
            Numeric,
            EditDetermined
        }

        public EditingDescriptor(Type type, string pattern)
        {
            EditingType = type;
            Pattern = pattern;
        }

        public Type EditingType { get; private set; }

        public string Pattern { get; private set; }
    }
}
