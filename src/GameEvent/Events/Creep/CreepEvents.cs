/*
 * A field-less event; its class alone is the message.
 */
namespace GameEvent.Events.Creep
{
    public class CheckCreepLevelup
    {
    }
}
