/*
 * An empty MonoBehaviour: attaching it adds a component with no fields and no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Common.UI.SetupTeam
{
    public class TeamUpHeroInfoUi : MonoBehaviour
    {
    }
}
