using Citable.Core.Interfaces.Primitives;
using Citable.Core.Models;
using Citable.Core.Services.Primitives;
using LiteDB;

namespace Citable.Core.Services
{
    public class ToDoCardLiteDBService : BaseLiteDBService<ToDoCard>
    {
        public ToDoCardLiteDBService() : base()
        {
            BsonMapper.Global.Entity<ToDoCard>()
                .Id(x => x.Id);
        }

        public override ToDoCard DeleteItem(ToDoCard item)
        {
            int numberOfDeletedRecords = Collection.DeleteMany(i => i.Id == item.Id);

            // Null means no record with this Id existed.
            if (numberOfDeletedRecords > 0)
                return item;
            else
                return null;
        }
    }
}
