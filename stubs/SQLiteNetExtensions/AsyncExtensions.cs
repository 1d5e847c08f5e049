// Stand-in for SQLiteNetExtensionsAsync (not served): the *WithChildrenAsync reads on
// SQLiteAsyncConnection, run on a pool thread over the connection's locked SQLiteConnection with
// the synchronous relationship code of Extensions.cs.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class AsyncRelationshipExtensions
    {
        public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, bool recursive = false, CancellationToken cancellationToken = default) where T : new()
            => Locked(conn, c => c.GetWithChildren<T>(pk, recursive), cancellationToken);

        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false, CancellationToken cancellationToken = default) where T : new()
            => Locked(conn, c => c.GetAllWithChildren(filter, recursive), cancellationToken);

        static Task<TResult> Locked<TResult>(SQLiteAsyncConnection conn, Func<SQLiteConnection, TResult> work, CancellationToken cancellationToken)
            => Task.Run(() =>
            {
                var c = conn.GetConnection();
                using (c.Lock())
                    return work(c);
            }, cancellationToken);
    }
}
