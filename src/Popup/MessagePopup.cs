/*
 * A BasePopup with no added behaviour, giving message popups their own component type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    public class MessagePopup : BasePopup
    {
    }
}
