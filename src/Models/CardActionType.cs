/*
 * Kinds of card history events; each Description is the readable label that GetDescription copies
 * into CardAction.ChangedPropertyName when an action is built.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Citable.Core.Models
{
    public enum CardActionType
    {
        /// <summary>
        /// Changing a Description affects only actions built afterwards, because each CardAction
        /// keeps the label string it was given.
        /// </summary>
        [Description("None")]
        None,
        [Description("Title Modified")]
        TitleModified,
        [Description("Text Modified")]
        TextModified,
        [Description("To-Do Item Added")]
        ToDoItemAdded,
        [Description("To-Do Item Removed")]
        ToDoItemRemoved,
        [Description("To-Do Item Checked")]
        ToDoItemChecked,
        [Description("To-Do Item Unchecked")]
        ToDoItemUnchecked,
        [Description("To-Do List Modified")]
        ToDoListModified,
        [Description("Card Created")]
        CardCreated, 
        [Description("Card Deleted")]
        CardDeleted, 
        [Description("Card Archived")]
        CardArchived,
        [Description("Card Restored")]
        CardRestored,
        [Description("Card Permanently Deleted")]
        CardPermanentlyDeleted,
        [Description("Hashtag Added")]
        HashtagAdded,
        [Description("Hashtag Removed")]
        HashtagRemoved
    }
}
