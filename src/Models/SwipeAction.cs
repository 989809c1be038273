namespace Citable.Core.Models
{
    public enum SwipeAction
    {
        /// <summary>
        /// Carried by CardSwipedMessage to say what a swipe should do.
        /// </summary>
        Delete, Archive, Restore
    }
}
