/*
 * Gives each derived card store its own shared-mode connection to the database file whose path is
 * resolved from the IoC container. On top of the typed collection it offers generic insert,
 * update, delete and read operations.
 */
using Citable.Core.Interfaces;
using Citable.Core.Interfaces.Primitives;
using LiteDB;
using MvvmCross;
using System;
using System.Collections.Generic;

namespace Citable.Core.Services.Primitives
{
    public abstract class BaseLiteDBService<T> : IBaseLiteDBService<T>
    {
        protected ILiteCollection<T> Collection { get; set; }
        public BaseLiteDBService()
        {
            // These settings are process-wide on the global mapper. As a result, empty strings
            // stay empty instead of becoming null, and whitespace is kept for every mapped type.
            BsonMapper.Global.EmptyStringToNull = false;
            BsonMapper.Global.TrimWhitespace = false;

            // Shared mode: every service opens the same file, and the data file is whole between
            // operations.
            var db = new LiteDatabase(new ConnectionString { Filename = Mvx.IoCProvider.Resolve<IDatabaseAccess>().DatabasePath(), Connection = ConnectionType.Shared }); // Create DB if it does not exist
            Collection = db.GetCollection<T>();
        }
        
        public virtual T CreateItem(T item)
        {
            Collection.Insert(item);
            return item;
        }

        public virtual T UpdateItem(T item)
        {
            Collection.Update(item);
            return item;
        }

        public virtual T DeleteItem(T item)
        {
            Collection.DeleteMany(i => i.Equals(item));
            return item;
        }

        public virtual IEnumerable<T> ReadAllItems(bool descending)
        {
            if (!descending)
                return Collection.FindAll(); // Return allCards in ascending order
            else
                return Collection.Find(Query.All(Query.Descending), 0, Int32.MaxValue);
            

        }

        /// <summary>
        /// Sorts by document id, highest first, and takes at most numberOfLastItems, so the result
        /// holds the items with the largest ids.
        /// </summary>
        public virtual IEnumerable<T> ReadLastXItems(int numberOfLastItems)
        {
            return Collection.Find(Query.All(Query.Descending), 0, numberOfLastItems); // Return allCards in descending order
        }
    }
}
