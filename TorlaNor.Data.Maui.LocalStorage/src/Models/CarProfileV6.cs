/*
 * SQLite entity for a car profile that owns a list of registered products, saved through a
 * one-to-many relation that cascades all operations to them. Every product lookup, deletion and
 * Is/Has check matches DeviceType by lowercasing it and comparing it to "tuning", "xlr" or "rx",
 * so "XLR" and "xlr" count as the same type. RegisteredProducts exposes the same products through
 * the interface type and is not stored.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Attributes;
using System.Collections;
using System.Linq;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Data.Maui.LocalStorage.Models;

public class CarProfileV6 : ICarProfile
{
  [PrimaryKey, AutoIncrement]
  public int? Id { get; set; }
  public bool IsDefault { get; set; }
  public bool IsDemo { get; set; }
  public string ProfileName { get; set; }
  public string Description { get; set; }
  public string Image { get; set; }
  public string Tag { get; set; }
  [OneToMany(CascadeOperations = CascadeOperation.All)]
  public List<RegisteredProductV6> Products { get; set; }

  [Ignore]
  public IList<IRegisteredProduct> RegisteredProducts
  {
    // Returns a new list, so adding to or removing from the result leaves Products unchanged.
    get => Products.ToList<IRegisteredProduct>();
    // Casts each element, so assigning any IRegisteredProduct that is not a RegisteredProductV6
    // throws InvalidCastException.
    set => Products = value.Cast<RegisteredProductV6>().ToList();
  }

  /// <summary>
  /// Yields null when no product matches; if several match, the first in list order wins.
  /// </summary>
  public IRegisteredProduct RegisteredTuningProduct => Products.FirstOrDefault(x => x.DeviceType.ToLower() == "tuning");

  public IRegisteredProduct RegisteredXlrProduct => Products.FirstOrDefault(x => x.DeviceType.ToLower() == "xlr");

  public IRegisteredProduct RegisteredRxProduct => Products.FirstOrDefault(x => x.DeviceType.ToLower() == "rx");


  #region Registered Products
  /// <summary>
  /// Removes every matching product, not just the first, and touches only the in-memory list.
  /// </summary>
  public void DeleteXlr() => Products.RemoveAll(x => x.DeviceType.ToLower() == "xlr");

  public void DeleteTuning() => Products.RemoveAll(x => x.DeviceType.ToLower() == "tuning");

  public void DeleteRx() => Products.RemoveAll(x => x.DeviceType.ToLower() == "rx");

  public bool IsXlrRegistered()
  {
    // A null Products list or a null DeviceType makes Any throw, and the catch turns that into
    // false.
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


  #endregion
}
