/*
 * An empty MonoBehaviour: it holds no state and runs no code when attached.
 */
using Database.CategoriesData.VisualCategory;
using Hero.Config;
using Hero.Models;
using UnityEngine;

namespace Assets.Scripts.Common.UI.SetupTeam
{
    public class TeamUpHeroListUi : MonoBehaviour
    {
    }
}
