/*
 * SQLite key-value row for one app setting, unique by Key.
 */
using SQLite;

namespace TorlaNor.Data.Maui.LocalStorage.Models;

public class Setting
{
    [SQLite.PrimaryKey]
    public string Key { get; set; }
    public string Value { get; set; }
    public string Description { get; set; }
}
