/*
 * Bundles a card status and a hashtag filter, both set through the constructor, so the pair
 * travels as one parameter object.
 */
using Citable.Core.Models;

namespace Citable.Core.Parameters
{
    public class DeletedCardsListViewModelParameter
    {
        public CardStatus CardStatus { get; set; }
        public string Hashtag { get; set; }
        public DeletedCardsListViewModelParameter(CardStatus cardStatus, string hashtag)
        {
            CardStatus = cardStatus;
            Hashtag = hashtag;
        }
    }
}
