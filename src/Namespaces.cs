// Namespaces that the scripts import and that hold nothing of their own.
namespace Common.Handlers.PopUps.PopupDialyQuest
{
}

namespace Extensions
{
}

namespace Common
{
}

namespace BRITERENEventSystem.Base
{
}

namespace GameNotification
{
}

namespace GameSetting
{
}

namespace LTSEvent.Data
{
}
