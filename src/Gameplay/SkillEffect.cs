using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The component that marks an effect prefab.
    /// </summary>
    public class SkillEffect : MonoBehaviour
    {
    }
}
