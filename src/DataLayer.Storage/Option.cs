/*
 * A key/value preference record with an integer Id, filled either through its properties after the
 * empty constructor or all at once through the three-argument constructor.
 */
namespace DataLayer.Storage
{
    public class Option : Portable.GuidBasedObject, Portable.Preferences.IOption
    {
        public Option()
        {

        }

        public Option(int id, string key, string value)
        {
            Id = id;
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public int Id
        {
            get;
            set;
        }
    }
}
