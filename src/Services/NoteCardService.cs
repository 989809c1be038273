/*
 * Reads, creates, updates and deletes note cards through an injected store. A read first picks its
 * source, either the items from ReadLastXItems or all items. It then filters them in memory by
 * status and hashtag and finishes with an ascending sort on each card's last history time. Writes
 * pass the card straight to the store and return its result.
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
    public class NoteCardService : INoteCardService
    {
        IBaseLiteDBService<NoteCard> _noteCardLiteDBService;
        public NoteCardService(IBaseLiteDBService<NoteCard> noteCardLiteDBService)
        {
            _noteCardLiteDBService = noteCardLiteDBService;
        }

        /// <summary>
        /// A count of -1 means no limit. Any other value first takes that many items from
        /// ReadLastXItems and only then filters, so count 10 with 3 matching cards returns 3.
        /// Last() throws when a card has no history entries.
        /// </summary>
        public IEnumerable<NoteCard> GetNoteCards(CardStatus cardStatus = CardStatus.None, string hashtag = null, bool descending = false, int count = -1)
        {
            IEnumerable<NoteCard> allCards;

            // With status None, the hashtag filter is not applied at all.
            if(cardStatus != CardStatus.None)
            {
                if(count != -1)
                {
                    allCards = _noteCardLiteDBService.ReadLastXItems(count);
                    // A null hashtag means no tag filter. "" keeps cards with no hashtags, "#"
                    // keeps cards with at least one, and any other value must appear exactly in
                    // the card's Hashtags.
                    if (hashtag != null)
                    {
                        if (hashtag == "")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count == 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        else if (hashtag == "#")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count > 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        else
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Contains(hashtag)).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                    }
                    else
                        return allCards.Where(x => x.CardStatus == cardStatus).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                }
                else
                {
                    // Here descending only sets the read order, and the stable OrderBy below keeps
                    // that order just for cards with equal timestamps.
                    allCards = _noteCardLiteDBService.ReadAllItems(descending); 
                    if(hashtag != null)
                    {
                        if (hashtag == "")
                            return allCards.Where(x => x.CardStatus == cardStatus && x.Hashtags.Count == 0).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                        else if (hashtag == "#")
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
                    return _noteCardLiteDBService.ReadLastXItems(count).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                else
                {
                    allCards = _noteCardLiteDBService.ReadAllItems(descending);
                    return allCards.OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
                }
            }
        }

        /// <summary>
        /// The create, delete and update methods return whatever the store returns. With the LiteDB
        /// services shown, delete returns null when no record had the card's Id.
        /// </summary>
        public NoteCard CreateNoteCard(NoteCard noteCard)
        {
            return _noteCardLiteDBService.CreateItem(noteCard);
        }
        public NoteCard DeleteNoteCard(NoteCard noteCard)
        {
            return _noteCardLiteDBService.DeleteItem(noteCard);
        }

        public NoteCard UpdateNoteCard(NoteCard noteCard)
        {
            return _noteCardLiteDBService.UpdateItem(noteCard);
        }
    }
}
