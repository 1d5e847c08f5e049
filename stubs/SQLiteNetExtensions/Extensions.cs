// Stand-in for SQLiteNetExtensions' SQLiteConnection extensions (not served): reads and writes an
// entity with its OneToMany / ManyToOne relationships, found by reflection over Attributes.cs, on top
// of sqlite-net. The first level of relationships is always handled; `recursive` goes deeper, along
// the relationships whose CascadeOperations allow it (CascadeRead for reads, CascadeInsert for writes).
// All values reach SQL as parameters; only table and column names from the mappings are spliced in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class RelationshipExtensions
    {
        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            var element = conn.Get<T>(pk);
            LoadChildren(conn, element, recursive, new Dictionary<(Type, object), object>());
            return element;
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var elements = filter == null ? conn.Table<T>().ToList() : conn.Table<T>().Where(filter).ToList();
            var loaded = new Dictionary<(Type, object), object>();
            foreach (var element in elements)
                LoadChildren(conn, element, recursive, loaded);
            return elements;
        }

        /// <summary>Inserts the element and the children its CascadeInsert relationships hold, setting their foreign keys.</summary>
        public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
            => Write(conn, element, false, recursive, true, new HashSet<object>(ReferenceEqualityComparer.Instance));

        /// <summary>As InsertWithChildren, replacing rows that exist; children no longer in a list lose their foreign key (NULL).</summary>
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
            => Write(conn, element, true, recursive, true, new HashSet<object>(ReferenceEqualityComparer.Instance));

        static void LoadChildren(SQLiteConnection conn, object element, bool recursive, Dictionary<(Type, object), object> loaded)
        {
            var type = element.GetType();
            if (!loaded.TryAdd((type, PrimaryKey(conn, type).GetValue(element)), element))
                return;
            foreach (var (prop, rel) in Relationships(type))
            {
                var next = new List<object>();
                if (rel is OneToManyAttribute)
                {
                    var childType = prop.PropertyType.GetGenericArguments()[0];
                    var childMap = conn.GetMapping(childType);
                    var fk = childMap.FindColumnWithPropertyName(ForeignKey(childType, type).Name);
                    var inverse = Inverse(childType, type);
                    var list = (IList)Activator.CreateInstance(prop.PropertyType);
                    foreach (var child in conn.Query(childMap, $"select * from \"{childMap.TableName}\" where \"{fk.Name}\" = ?", PrimaryKey(conn, type).GetValue(element)))
                    {
                        var key = (childType, childMap.PK.GetValue(child));
                        var known = loaded.GetValueOrDefault(key) ?? child;
                        inverse?.SetValue(known, element);
                        list.Add(known);
                        if (known == child) next.Add(child);
                    }
                    prop.SetValue(element, list);
                }
                else
                {
                    var fkValue = ForeignKey(type, prop.PropertyType).GetValue(element);
                    var parent = fkValue == null ? null : loaded.GetValueOrDefault((prop.PropertyType, fkValue)) ?? conn.Find(fkValue, conn.GetMapping(prop.PropertyType));
                    prop.SetValue(element, parent);
                    if (parent != null) next.Add(parent);
                }
                if (recursive && rel.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                    foreach (var item in next)
                        LoadChildren(conn, item, true, loaded);
            }
        }

        static void Write(SQLiteConnection conn, object element, bool replace, bool recursive, bool relations, HashSet<object> done)
        {
            if (!done.Add(element))
                return;
            var type = element.GetType();
            var rels = relations ? Relationships(type).ToList() : new();
            // Many-to-one first: the referenced object (written first when cascading) gives this row its foreign key.
            foreach (var (prop, rel) in rels.Where(r => r.Rel is ManyToOneAttribute))
            {
                var parent = prop.GetValue(element);
                if (parent == null)
                    continue;
                if (recursive && rel.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert))
                    Write(conn, parent, replace, true, true, done);
                var fk = ForeignKey(type, prop.PropertyType);
                fk.SetValue(element, As(PrimaryKey(conn, prop.PropertyType).GetValue(parent), fk.PropertyType));
            }
            var pk = PrimaryKey(conn, type);
            var value = pk.GetValue(element);
            // An auto-increment key not yet given (null or 0) is a new row, which a plain insert numbers.
            if (replace && !(pk.IsAutoInc && (value == null || Convert.ToInt64(value) == 0)))
                conn.InsertOrReplace(element);
            else
                conn.Insert(element);
            value = pk.GetValue(element);
            foreach (var (prop, rel) in rels.Where(r => r.Rel is OneToManyAttribute))
            {
                if (prop.GetValue(element) is not IEnumerable children)
                    continue;
                var childType = prop.PropertyType.GetGenericArguments()[0];
                var childMap = conn.GetMapping(childType);
                var fk = ForeignKey(childType, type);
                var fkCol = childMap.FindColumnWithPropertyName(fk.Name).Name;
                var inverse = Inverse(childType, type);
                var kept = new List<object> { value };
                foreach (var child in children)
                {
                    fk.SetValue(child, As(value, fk.PropertyType));
                    inverse?.SetValue(child, element);
                    if (rel.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert))
                        Write(conn, child, replace, recursive, recursive, done);
                    else
                        conn.Execute($"update \"{childMap.TableName}\" set \"{fkCol}\" = ? where \"{childMap.PK.Name}\" = ?", value, childMap.PK.GetValue(child));
                    kept.Add(childMap.PK.GetValue(child));
                }
                // Rows that pointed at this element but are no longer in its list are detached.
                var others = string.Join(",", kept.Skip(1).Select(_ => "?"));
                conn.Execute($"update \"{childMap.TableName}\" set \"{fkCol}\" = NULL where \"{fkCol}\" = ? and \"{childMap.PK.Name}\" not in ({others})", kept.ToArray());
            }
        }

        static IEnumerable<(PropertyInfo Prop, RelationshipAttribute Rel)> Relationships(Type type)
            => type.GetProperties().Select(p => (p, p.GetCustomAttribute<RelationshipAttribute>())).Where(x => x.Item2 != null);

        static TableMapping.Column PrimaryKey(SQLiteConnection conn, Type type)
            => conn.GetMapping(type).PK ?? throw new InvalidOperationException($"{type.Name} has no primary key");

        /// <summary>The property of <paramref name="type"/> marked [ForeignKey(typeof(<paramref name="target"/>))].</summary>
        static PropertyInfo ForeignKey(Type type, Type target)
            => type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == target)
               ?? throw new InvalidOperationException($"{type.Name} has no [ForeignKey(typeof({target.Name}))] property");

        /// <summary>The [ManyToOne] property of a child that points back at its owner's type, if any.</summary>
        static PropertyInfo Inverse(Type childType, Type ownerType)
            => childType.GetProperties().FirstOrDefault(p => p.PropertyType == ownerType && p.GetCustomAttribute<ManyToOneAttribute>() != null);

        static object As(object value, Type type)
        {
            var inner = Nullable.GetUnderlyingType(type);
            if (value == null)
                return inner == null && type.IsValueType ? Activator.CreateInstance(type) : null;
            return Convert.ChangeType(value, inner ?? type);
        }
    }
}
