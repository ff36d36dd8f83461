using System.Collections.Generic;
using System.Globalization;
using Hero.Models;
using SkillSystem.Data;
using UnityEngine;

namespace Hero.Skills
{
    /// <summary>
    /// One hero's four skills, read from the game data: each skill's CSV names its attributes, then gives their
    /// values at the first level and what each level adds; the text data gives each skill's name, description
    /// and whether it is passive. A skill with no data file gives null, as its asset is missing.
    /// </summary>
    public class BaseSkillSet
    {
        private readonly List<string[,]> _skills = new List<string[,]>();
        private readonly string[,] _texts;

        public BaseSkillSet(string[] paths)
        {
            for (int i = 0; i < paths.Length - 1; i++)
            {
                var asset = Resources.Load<TextAsset>(paths[i]);
                _skills.Add(asset == null ? null : CSVReader.SplitCsvGrid(asset.text));
            }
            var texts = Resources.Load<TextAsset>(paths[paths.Length - 1]);
            _texts = texts == null ? null : CSVReader.SplitCsvGrid(texts.text);
        }

        /// <summary>
        /// The skill's attributes at a level (0 is the first): the first-level value plus the level times the
        /// growth of each attribute.
        /// </summary>
        public BaseHeroSkill GetSkillData(int skillId, int skillLevel)
        {
            var grid = _skills[skillId];
            if (grid == null)
            {
                return null;
            }
            var skill = new BaseHeroSkill { Id = skillId };
            for (int x = 0; x < grid.GetLength(0); x++)
            {
                float first = float.Parse(grid[x, 1], CultureInfo.InvariantCulture);
                float growth = float.Parse(grid[x, 2], CultureInfo.InvariantCulture);
                skill.SkillData[grid[x, 0]] = (first + growth * skillLevel).ToString("0.##", CultureInfo.InvariantCulture);
            }
            return skill;
        }

        public SkillTextDataStruct GetTextData(int skillId)
        {
            return new SkillTextDataStruct(_texts[0, skillId + 1], _texts[1, skillId + 1]);
        }

        public bool IsPassive(int skillId)
        {
            return _texts[2, skillId + 1] == "true";
        }
    }
}
