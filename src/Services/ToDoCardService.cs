/*
 * Reads, creates, updates and deletes to-do cards through an injected store. A read first chooses
 * its source, either a limited set from ReadLastXItems or all items. It then filters in memory by
 * status and hashtag and sorts ascending by each card's last history time. Writes hand the card to
 * the store and return what it returns.
 */
using Citable.Core.Interfaces;
using Citable.Core.Interfaces.Primitives;
using Citable.Core.Models;
using Citable.Core.Services.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Citable.Core.Services
{
    public class ToDoCardService : IToDoCardService
    {
        IBaseLiteDBService<ToDoCard> _todoCardLiteDBService;

        public ToDoCardService(IBaseLiteDBService<ToDoCard> todoCardLiteDBService)
        {
            _todoCardLiteDBService = todoCardLiteDBService;
        }

        /// <summary>
        /// With count -1 everything is read. Otherwise the limit is applied before filtering, so
        /// asking for 10 where 4 of those match returns 4 cards. Every returned card needs at least
        /// one history entry, since Last() throws on an empty history.
        /// </summary>
        public IEnumerable<ToDoCard> GetToDoCards(CardStatus cardStatus = CardStatus.None, string hashtag = null, bool descending = false, int count = -1)
        {
            IEnumerable<ToDoCard> allCards;

            // The None status skips both the status filter and the hashtag filter.
            if (cardStatus != CardStatus.None)
            {
                if(count != -1)
                {
                    allCards = _todoCardLiteDBService.ReadLastXItems(count);
                    // A null hashtag disables the tag filter. "" matches cards without hashtags,
                    // "#" matches cards with any hashtag, and other values must be an exact entry
                    // in Hashtags.
                    if (hashtag != null)
                    {
                        if (hashtag == "")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count == 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        if (hashtag == "#")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count > 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        else
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Contains(hashtag)).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                    }
                    else
                        return allCards.Where(x => x.CardStatus == cardStatus).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                }
                else
                {
                    // The read order set by descending survives the stable OrderBy only among
                    // cards whose last history times are equal.
                    allCards = _todoCardLiteDBService.ReadAllItems(descending);
                    if(hashtag != null)
                    {
                        if (hashtag == "")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count == 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        if (hashtag == "#")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count > 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        else
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Contains(hashtag)).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                    }
                    else
                        return allCards.Where(x => x.CardStatus == cardStatus).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                }
            }
            else
            {
                if (count != -1)
                    return _todoCardLiteDBService.ReadLastXItems(count).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                else
                {
                    allCards = _todoCardLiteDBService.ReadAllItems(descending);
                    return allCards.OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                }
            }
        }

        public ToDoCard CreateToDoCard(ToDoCard todoCard)
        {
            return _todoCardLiteDBService.CreateItem(todoCard);
        }
        /// <summary>
        /// With the LiteDB to-do service shown, this returns null when no record had the card's Id.
        /// </summary>
        public ToDoCard DeleteToDoCard(ToDoCard todoCard)
        {
            return _todoCardLiteDBService.DeleteItem(todoCard);
        }

        public ToDoCard UpdateToDoCard(ToDoCard todoCard)
        {
            return _todoCardLiteDBService.UpdateItem(todoCard);
        }
    }
}
