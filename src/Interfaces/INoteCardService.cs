/*
 * Note-card contract: a read filtered by status, hashtag, order and count, all defaultable, plus
 * create, update and delete, each returning a card.
 */
using Citable.Core.Models;
using System.Collections.Generic;

namespace Citable.Core.Interfaces
{
    public interface INoteCardService
    {
        IEnumerable<NoteCard> GetNoteCards(CardStatus cardStatus = CardStatus.None, string hashtag = null, bool descending = false, int count = -1);
        NoteCard CreateNoteCard(NoteCard noteCard);
        NoteCard UpdateNoteCard(NoteCard noteCard);
        NoteCard DeleteNoteCard(NoteCard noteCard);
    }
}
