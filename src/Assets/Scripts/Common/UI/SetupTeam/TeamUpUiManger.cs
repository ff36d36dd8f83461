/*
 * An empty MonoBehaviour: the component holds no state and runs nothing.
 */
using Hero.Models;
using UnityEngine;

namespace Assets.Scripts.Common.UI.SetupTeam
{
    public class TeamUpUiManger : MonoBehaviour
    {
    }
}
