/*
 * Holds one setting as string key and value, with Key as primary key.
 */
using SQLite;

namespace TorlaNor.Data.XForms.LocalStorage.Models
{
    public class Setting
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
