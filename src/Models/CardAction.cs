/*
 * Records one change to a card; every constructor except the parameterless one stores the action
 * type's Description text as ChangedPropertyName and stamps local time from DateTime.Now.
 */
using Citable.Core.Extensions;
using System;

namespace Citable.Core.Models
{
    public class CardAction
    {
        public CardActionType CardActionType { get; set; }
        public string ChangedPropertyName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public DateTime ModifiedDateTime { get; set; }

        public CardAction() { }

        public CardAction(CardActionType cardActionType, string oldValue, string newValue)
        {
            CardActionType = cardActionType;
            ChangedPropertyName = cardActionType.GetDescription();
            OldValue = oldValue;
            NewValue = newValue;
            ModifiedDateTime = DateTime.Now;
        }

        /// <summary>
        /// Fills only one side: when isNewValue is true the value goes to NewValue, otherwise to
        /// OldValue, so HashtagAdded with "work" and true leaves OldValue null.
        /// </summary>
        public CardAction(CardActionType cardActionType, string value, bool isNewValue)
        {
            CardActionType = cardActionType;
            ChangedPropertyName = cardActionType.GetDescription();

            if (isNewValue)
            {
                NewValue = value;
            }
            else
            {
                OldValue = value;
            }
            ModifiedDateTime = DateTime.Now;
        }

        /// <summary>
        /// For events that carry no value, such as CardCreated, both values stay null.
        /// </summary>
        public CardAction(CardActionType cardActionType)
        {
            CardActionType = cardActionType;
            ChangedPropertyName = cardActionType.GetDescription();
            ModifiedDateTime = DateTime.Now;
        }
    }
}
