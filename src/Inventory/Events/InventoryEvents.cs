/*
 * An event object that carries one star number, set when it is built.
 */
namespace Inventory.Events
{
    public class ItemBulkRegistrationEvent
    {
        public int Star;

        public ItemBulkRegistrationEvent(int star)
        {
            Star = star;
        }
    }
}
