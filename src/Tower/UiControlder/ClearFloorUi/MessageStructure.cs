/*
 * Empty marker messages sent through MessageBroker that sequence the floor-clear result
 * animations.
 */
using Tower.Logic;

namespace Tower.UiControlder.ClearFloorUi
{
    public class AnimationTextCleardEnded
    {

    }

    public class AnimationGainExpEnded
    {

    }

    public class AnimationPickRewardEnded
    {

    }
}
