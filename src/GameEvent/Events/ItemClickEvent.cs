using Inventory.Models;

namespace GameEvent.Events
{
    public enum ActionType
    {
        ShowPopupMaterial,
        ShowPopupItemDetail
    }

    /// <summary>
    /// An item icon was clicked: the screen opens the popup that the action names.
    /// </summary>
    public class ItemClickEvent
    {
        public ActionType Type;
        public BaseItem Item;

        public ItemClickEvent(ActionType type, BaseItem item)
        {
            Type = type;
            Item = item;
        }
    }
}
