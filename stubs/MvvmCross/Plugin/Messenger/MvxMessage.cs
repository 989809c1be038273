// Stands in for the MvvmCross Messenger plugin (not served by any registry here).
namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        public object Sender { get; }

        protected MvxMessage(object sender)
        {
            Sender = sender;
        }
    }

    /// <summary>
    /// Names one subscription, for Unsubscribe.
    /// </summary>
    public sealed class MvxSubscriptionToken
    {
    }
}
