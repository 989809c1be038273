/*
 * Generic item store contract: create, update and delete each return an item, and reads return all
 * items or the last given number.
 */
using System.Collections.Generic;

namespace Citable.Core.Interfaces.Primitives
{
    public interface IBaseLiteDBService<T>
    {
        T CreateItem(T item);
        T UpdateItem(T item);
        T DeleteItem(T item);
        IEnumerable<T> ReadAllItems(bool descending);
        IEnumerable<T> ReadLastXItems(int numberOfLastItems);
    }
}
