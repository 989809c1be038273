/*
 * Stores note cards in LiteDB through the shared base service, registering Id as the document key
 * in the global mapper and deleting by Id rather than by equality.
 */
using Citable.Core.Interfaces.Primitives;
using Citable.Core.Models;
using Citable.Core.Services.Primitives;
using LiteDB;

namespace Citable.Core.Services
{
    public class NoteCardLiteDBService : BaseLiteDBService<NoteCard>
    {
        public NoteCardLiteDBService() : base()
        {
            BsonMapper.Global.Entity<Card>()
                .Id(x => x.Id);
        }

        public override NoteCard DeleteItem(NoteCard item)
        {
            int numberOfDeletedRecords = Collection.DeleteMany(i => i.Id == item.Id);

            // Null signals that no record with this Id existed.
            if (numberOfDeletedRecords > 0)
                return item;
            else
                return null;
        }
    }
}
