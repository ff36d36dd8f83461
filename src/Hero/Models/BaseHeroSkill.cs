/*
 * Holds one skill's id and a string-to-string table of attributes, and renders that table as two
 * text columns. GetAttribute lists the keys and GetSkillValues lists the values under a level
 * header. Both walk the same dictionary, so the columns line up row for row only while the
 * dictionary is left unchanged between the two calls.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Hero.Models
{
    [System.Serializable]
    public class BaseHeroSkill
    {

        [SerializeField]
        private int _id;
        /// <summary>
        /// Unity serializes _id but not this dictionary, so the table must be filled in code after
        /// loading.
        /// </summary>
        private Dictionary<string, string> _skillData = new Dictionary<string, string>();

        public Dictionary<string, string> SkillData
        {
            get
            {
                return _skillData;
            }

            set
            {
                _skillData = value;
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }



        public string GetAttribute()
        {
            StringBuilder sb = new StringBuilder();
            // The leading newline moves the keys down one row so they line up with the "Level n"
            // header that GetSkillValues writes first.
            sb.Append("\n");
            foreach (KeyValuePair<string, string> item in _skillData)
            {
                sb.Append(item.Key + ":\n");
            }
            return sb.ToString();

        }

        public string GetSkillValues(int level)
        {
            StringBuilder sb = new StringBuilder();
            // Example: level 3 with values "10" and "2.5" yields "Level 3\n10\n2.5\n".
            sb.Append("Level " + level + "\n");
            foreach (KeyValuePair<string, string> item in _skillData)
            {
                sb.Append(item.Value + "\n");
            }
            return sb.ToString();

        }
    }
}
