/*
 * Contract for reading, creating, updating and deleting cards and for listing card colors and
 * distinct hashtags; every filter parameter has a default, so callers may omit it.
 */
using Citable.Core.Models;
using System.Collections.Generic;

namespace Citable.Core.Interfaces
{
    public interface ICardService
    {
        IEnumerable<Card> GetCards(CardStatus cardStatus = CardStatus.None, string hashtag = null, bool descending = false, int count = -1);
        Card CreateCard(Card card);
        Card UpdateCard(Card card);
        Card DeleteCard(Card card);
        IEnumerable<CardColor> GetCardColors();
        IEnumerable<string> GetDistinctHashtags(CardStatus cardStatus = CardStatus.None, int count = -1);
    }
}
