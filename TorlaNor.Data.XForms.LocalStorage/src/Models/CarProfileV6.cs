/*
 * Maps a car profile and its registered devices to SQLite tables, with the device rows linked
 * through the SQLiteNetExtensions one-to-many relation on Products. Every lookup, check and
 * deletion works on that one Products list and picks devices by DeviceType, lowercased and
 * compared with "tuning", "xlr" or "rx". Deletions change only the in-memory list, and nothing
 * here writes to the database.
 */
using System.Collections.Generic;
using System.Linq;
using TorlaNor.Data.Abstractions.Data;
using SQLite;
using SQLiteNetExtensions.Attributes;
using ICarProfile = TorlaNor.Data.Abstractions.Data.ICarProfile;

namespace TorlaNor.Data.XForms.LocalStorage.Models
{
    public class CarProfileV6 : ICarProfile
    {
        /// <summary>
        /// Cascade all lets the SQLiteNetExtensions WithChildren calls read, insert and delete the
        /// product rows together with the profile.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<RegisteredProductV6> Products { get; set; }

        /// <summary>
        /// Nullable and auto-incremented, so sqlite-net assigns the value when the profile is
        /// inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDemo { get; set; }
        public string ProfileName { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Tag { get; set; }

        /// <summary>
        /// Ignored by SQLite because it only views Products; the getter returns a new list, so
        /// adding to it leaves Products unchanged, and the setter throws if any element is not a
        /// RegisteredProductV6.
        /// </summary>
        [Ignore]
        public IList<IRegisteredProduct> RegisteredProducts
        {
            get => Products.ToList<IRegisteredProduct>();
            set => Products = value.Cast<RegisteredProductV6>().ToList();
        }

        /// <summary>
        /// Returns the first match or null; a null Products list or a null DeviceType on any
        /// product checked makes it throw.
        /// </summary>
        public IRegisteredProduct RegisteredTuningProduct => Products.FirstOrDefault(x => x.DeviceType.ToLower() == "tuning");

        public IRegisteredProduct RegisteredXlrProduct => Products.FirstOrDefault(x => x.DeviceType.ToLower() == "xlr");

        public IRegisteredProduct RegisteredRxProduct => Products.FirstOrDefault(x => x.DeviceType.ToLower() == "rx");

        /// <summary>
        /// Removes every matching product, not just the first, so duplicates of one device type all
        /// go at once.
        /// </summary>
        public void DeleteXlr()
        {
            Products.RemoveAll(x => x.DeviceType.ToLower() == "xlr");
        }
        public void DeleteTuning()
        {
            Products.RemoveAll(x => x.DeviceType.ToLower() == "tuning");
        }
        public void DeleteRx()
        {
            Products.RemoveAll(x => x.DeviceType.ToLower() == "rx");
        }

        /// <summary>
        /// Any exception, for example from a null Products list or a null DeviceType, is turned
        /// into false.
        /// </summary>
        public bool IsXlrRegistered()
        {
            try
            {
                return Products.Any(x => x.DeviceType.ToLower() == "xlr");
            }
            catch
            {
                return false;
            }
        }
        public bool IsTuningRegistered()
        {
            try
            {
                return Products.Any(x => x.DeviceType.ToLower() == "tuning");
            }
            catch
            {
                return false;
            }
        }
        public bool IsRxRegistered()
        {
            try
            {
                return Products.Any(x => x.DeviceType.ToLower() == "rx");
            }
            catch
            {
                return false;
            }
        }

        public bool HasXlr => IsXlrRegistered();
        public bool HasTuning => IsTuningRegistered();
        public bool HasRx => IsRxRegistered();
    }
}
