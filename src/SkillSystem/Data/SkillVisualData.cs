/*
 * Serializable pairing of a skill id with the sprite shown as its icon.
 */
using UnityEngine;

namespace SkillSystem.Data
{
    [System.Serializable]
    public class SkillVisualData
    {
        [SerializeField]
        public int Id;
        [SerializeField]
        public Sprite SkillIcon;
    }
}
