/*
 * Maps each registered 2D collider to its skill-affect receiver through one static dictionary that
 * every instance shares; GetReceiver returns null for a collider never added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class ColliderDictionary : MonoBehaviour
    {
        public static Dictionary<Collider2D, ISkillAffectReceiver> skillAffectReceiver =
            new Dictionary<Collider2D, ISkillAffectReceiver>();

        private void Awake()
        {
            // Any instance waking empties the shared map, so receivers registered before it are
            // lost.
            skillAffectReceiver.Clear();
        }

        public static void AddAffectReceiver(Collider2D col, ISkillAffectReceiver affectReceiver)
        {
            // Dictionary.Add throws on a collider already present.
            skillAffectReceiver.Add(col, affectReceiver);
        }

        public static ISkillAffectReceiver GetReceiver(Collider2D col)
        {
            if (skillAffectReceiver.ContainsKey(col))
            {
                return skillAffectReceiver[col];
            }

            return null;
        }
    }
}
