/*
 * To-do-card contract: a read filtered by status, hashtag, order and count, all defaultable, plus
 * create, update and delete, each returning a card.
 */
using Citable.Core.Models;
using System.Collections.Generic;

namespace Citable.Core.Interfaces
{
    public interface IToDoCardService
    {
        IEnumerable<ToDoCard> GetToDoCards(CardStatus cardStatus = CardStatus.None, string hashtag = null, bool descending = false, int count = -1);
        ToDoCard CreateToDoCard(ToDoCard todoCard);
        ToDoCard UpdateToDoCard(ToDoCard todoCard);
        ToDoCard DeleteToDoCard(ToDoCard todoCard);
    }
}
