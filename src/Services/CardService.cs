/*
 * Presents note cards and to-do cards as one card collection. Reads query both typed services with
 * the same filters, then join and re-sort the results. Create, update and delete go to the one
 * service picked by the card's CardType. GetDistinctHashtags builds its list from GetCards and
 * adds the two special filter values.
 */
using Citable.Core.Interfaces;
using Citable.Core.Models;
using System.Collections.Generic;
using System.Linq;

namespace Citable.Core.Services
{
    public class CardService : ICardService
    {
        INoteCardService _noteCardService;
        IToDoCardService _toDoCardService;
        public CardService(INoteCardService noteCardService, IToDoCardService toDoCardService)
        {
            _noteCardService = noteCardService;
            _toDoCardService = toDoCardService;
        }

        /// <summary>
        /// Each typed service applies count separately, so count 5 can yield up to 10 cards, and a
        /// null result from either service counts as empty. The final ascending sort replaces any
        /// earlier order, so descending only decides the order of cards whose sort keys tie.
        /// </summary>
        public IEnumerable<Card> GetCards(CardStatus cardStatus = CardStatus.None, string hashtag = null, bool descending = false, int count = -1)
        {
            IEnumerable<NoteCard> allNoteCards = _noteCardService.GetNoteCards(cardStatus: cardStatus, hashtag: hashtag, descending: descending, count: count);
            IEnumerable<ToDoCard> allToDoCards = _toDoCardService.GetToDoCards(cardStatus: cardStatus, hashtag: hashtag, descending: descending, count: count);

            // Active cards sort by DateLastModified. Any other status, None included, sorts by the
            // time of the card's last history entry, which throws if a card's history is empty.
            if (cardStatus == CardStatus.Active)
                return (allNoteCards ?? Enumerable.Empty<NoteCard>()).Concat<Card>(allToDoCards ?? Enumerable.Empty<ToDoCard>()).OrderBy(x => x.DateLastModified);
            else
                return (allNoteCards ?? Enumerable.Empty<NoteCard>()).Concat<Card>(allToDoCards ?? Enumerable.Empty<ToDoCard>()).OrderBy(x => x.CardActionHistory.Last().ModifiedDateTime);
        }

        /// <summary>
        /// CardType must match the runtime type, or the cast throws InvalidCastException. An
        /// unrecognized CardType returns null and stores nothing.
        /// </summary>
        public Card CreateCard(Card card)
        {
            switch (card.CardType)
            {
                case CardType.Note:
                    return _noteCardService.CreateNoteCard((NoteCard)card);

                case CardType.ToDo:
                    return _toDoCardService.CreateToDoCard((ToDoCard)card);

                default:
                    return null;
            }
        }
        public Card UpdateCard(Card card)
        {
            switch (card.CardType)
            {
                case CardType.Note:
                    return _noteCardService.UpdateNoteCard((NoteCard)card);

                case CardType.ToDo:
                    return _toDoCardService.UpdateToDoCard((ToDoCard)card);

                default:
                    return null;
            }
        }
        /// <summary>
        /// With the LiteDB services shown, null comes back when no stored record has the card's Id,
        /// as well as for an unknown CardType.
        /// </summary>
        public Card DeleteCard(Card card)
        {
            switch (card.CardType)
            {
                case CardType.Note:
                    return _noteCardService.DeleteNoteCard((NoteCard)card);

                case CardType.ToDo:
                    return _toDoCardService.DeleteToDoCard((ToDoCard)card);

                default:
                    return null;
            }
        }

        /// <summary>
        /// A new list is built on each call, so callers may change it freely.
        /// </summary>
        public IEnumerable<CardColor> GetCardColors()
        {
            return new List<CardColor>
            {
                new CardColor("#ffcccc", "#ffe8e8"),
                new CardColor("#ffdccc", "#ffefe8"),
                new CardColor("#ffebcc", "#fff6e8"),
                new CardColor("#fff9cc", "#fffce8"),
                new CardColor("#f7ffcc", "#faffe8"),
                new CardColor("#e6ffcc", "#f4ffe8"),
                new CardColor("#d7ffcc", "#ecffe8"),
                new CardColor("#ccfeff", "#e8fdff"),
                new CardColor("#ccefff", "#e8f6ff"),
                new CardColor("#ccdfff", "#e8eeff"),
                new CardColor("#ccccff", "#e9e8ff"),
                new CardColor("#ddccff", "#efe8ff"),
                new CardColor("#eeccff", "#f8e8ff"),
                new CardColor("#feccff", "#ffe8fe"),
                new CardColor("#ffccea", "#ffe8f5"),
                new CardColor("#e0e0e0", "#ffffff"),
                new CardColor("#404040", "#858585"),
            };
        }

        /// <summary>
        /// Tags come from every card with the given status, read with no hashtag filter, then
        /// flattened and de-duplicated.
        /// </summary>
        public IEnumerable<string> GetDistinctHashtags(CardStatus cardStatus = CardStatus.None, int count = -1)
        {
            List<string> distinctHashtags = GetCards(cardStatus: cardStatus).SelectMany(x => x.Hashtags).Distinct().ToList();
            // The typed card services read "#" as any card with at least one hashtag and "" as any
            // card with none.
            distinctHashtags.Add("#"); // Add empty tag option
            distinctHashtags.Add(""); // Add no tag option
            return distinctHashtags.OrderBy(x => x);
        }
    }
}
