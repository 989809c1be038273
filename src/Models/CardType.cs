/*
 * Card kinds; Empty stays the value until a dated subclass constructor sets one.
 */
namespace Citable.Core.Models
{
    public enum CardType
    {
        Empty, Note, ToDo
    }
}
