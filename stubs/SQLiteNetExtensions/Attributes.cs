// Stand-in for the SQLiteNetExtensions relationship attributes (not served): OneToMany, ManyToOne,
// ForeignKey and the CascadeOperation flags, read by Extensions.cs. Relationship properties derive
// from sqlite-net's IgnoreAttribute so sqlite-net maps no column for them.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>A list of children whose [ForeignKey(typeof(owner))] property holds the owner's primary key.</summary>
    public class OneToManyAttribute : RelationshipAttribute { }

    /// <summary>The object whose primary key this entity's [ForeignKey(typeof(thatType))] property holds.</summary>
    public class ManyToOneAttribute : RelationshipAttribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType) => ForeignType = foreignType;

        public Type ForeignType { get; }
    }
}
