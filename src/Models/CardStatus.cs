/*
 * Card lifecycle states; None is the default status argument of the service reads.
 */
namespace Citable.Core.Models
{
    public enum CardStatus
    {
        None, Active, Deleted, Archived, PermanentlyDeleted
    }
}
