/*
 * Holds one deduction valuation row, either a category or an item with a description and text
 * high, medium and low values. As a struct it is copied on assignment, so setting a property on an
 * element read from a collection changes only that copy.
 */
namespace Intuit.Dalvevik.Wte.Service.DeductionValuation
{
    public struct DeductionValuationData
    {
        string description;
        string name;
        int id;

        string highValue;
        string medValue;
        string lowValue;
        bool isCategory;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string HighValue
        {
            get { return highValue; }
            set { highValue = value; }
        }

        public string MedValue
        {
            get { return medValue; }
            set { medValue = value; }
        }

        public string LowValue
        {
            get { return lowValue; }
            set { lowValue = value; }
        }

        public bool IsCategory
        {
            get { return isCategory; }
            set { isCategory = value; }
        }

        /// <summary>
        /// Category rows return Name unchanged, while item rows return Description after three
        /// leading spaces; a default instance with IsCategory false and a null Description gives
        /// three spaces.
        /// </summary>
        public override string ToString()
        {
            if (!IsCategory)
            {
                return "   " + Description;
            }
            return Name;
        }
    }
}
