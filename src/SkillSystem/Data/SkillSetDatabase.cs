/*
 * Maps each hero id to a skill set built from a list of resource paths, and forwards skill lookups
 * to that set. The constructor first prefixes every path array in place with the data folder, then
 * registers one BaseSkillSet per hero, so each set receives full paths. Lookups index the
 * dictionary directly, so a hero with no entry throws KeyNotFoundException. Two small structs
 * carry a skill effect's duration and value, and a skill's name and description.
 */
using System.Collections.Generic;
using Hero.Data;
using Hero.Models;
using Hero.Skills;

namespace SkillSystem.Data
{
    public struct SkillEffectStruct
    {
        public float Duration;
        public float Value;
        public SkillEffectStruct(float duration, float value)
        {
            this.Duration = duration;
            this.Value = value;
        }
    }

    public struct SkillTextDataStruct
    {
        public string Name;
        public string Desc;
        public SkillTextDataStruct(string name, string desc)
        {
            this.Name = name;
            this.Desc = desc;
        }
    }

    public class SkillSetDatabase
    {

        #region Constant String
        // Data Path
        public static readonly string PrefixDataPath = "Data/SkillData/";

        /// <summary>
        /// Each array holds four skill paths followed by the hero's TextData path, five entries in
        /// all.
        /// </summary>
        private readonly string[] _pathSkillAxe =
        {
            "Axe/Berserker",
            "Axe/BattleHunger",
            "Axe/CounterHelix",
            "Axe/CullingBlade",
            "Axe/TextData"
        };

        private readonly string[] _pathSkillChaos =
        {
            "Chaos/ChaosBolt",
            "Chaos/RealityRift",
            "Chaos/ChaosStrike",
            "Chaos/Phantasm",
            "Chaos/TextData"
        };

        private readonly string[] _pathSkillSven =
        {
            "Sven/StormHarmer",
            "Sven/Warcry",
            "Sven/GreatCleave",
            "Sven/GodStrength",
            "Sven/TextData"

        };

        private readonly string[] _pathSkillDrow =
        {
            "Drow/Frost Arrows",
            "Drow/Precision Aura",
            "Drow/Marksmanship",
            "Drow/Gust",
            "Drow/TextData"

        };

        private readonly string[] _pathSkillDk =
        {
            "DK/Breathe Fire",
            "DK/Dragon Tail",
            "DK/Dragon Blood",
            "DK/Elder Dragon Form",
            "DK/TextData"

        };

        /// <summary>
        /// This array and the next three repeat the skill file names of the DK folder under their
        /// own hero folders.
        /// </summary>
        private readonly string[] _pathSkillPudge =
        {
            "Pudge/Breathe Fire",
            "Pudge/Dragon Tail",
            "Pudge/Dragon Blood",
            "Pudge/Elder Dragon Form",
            "Pudge/TextData"

        };

        private readonly string[] _pathSkillGyo =
        {
            "Gyrocopter/Breathe Fire",
            "Gyrocopter/Dragon Tail",
            "Gyrocopter/Dragon Blood",
            "Gyrocopter/Elder Dragon Form",
            "Gyrocopter/TextData"

        };

        private readonly string[] _pathSkillJugger =
        {
            "Juggnero/Breathe Fire",
            "Juggnero/Dragon Tail",
            "Juggnero/Dragon Blood",
            "Juggnero/Elder Dragon Form",
            "Juggnero/TextData"

        };

        private readonly string[] _pathSkillZeus =
        {
            "Zeus/Breathe Fire",
            "Zeus/Dragon Tail",
            "Zeus/Dragon Blood",
            "Zeus/Elder Dragon Form",
            "Zeus/TextData"

        };

        /// <summary>
        /// This array and the six after it hold identical WraithKing paths, so the heroes mapped to
        /// them load the same files.
        /// </summary>
        private readonly string[] _pathSkillAM =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };

        private readonly string[] _pathSkillPA =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };

        private readonly string[] _pathSkillLina =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };

        private readonly string[] _pathSkillOmini =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };

        private readonly string[] _pathSkillLycan =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };

        private readonly string[] _pathSkillWind =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };

        private readonly string[] _pathSkillWaiKing =
        {
            "WraithKing/Breathe Fire",
            "WraithKing/Dragon Tail",
            "WraithKing/Dragon Blood",
            "WraithKing/Elder Dragon Form",
            "WraithKing/TextData"

        };
        #endregion

        /// <summary>
        /// Filled only in the constructor. No method here adds or removes entries later.
        /// </summary>
        Dictionary<HeroId, BaseSkillSet> _skillData = new Dictionary<HeroId, BaseSkillSet>();

        public SkillSetDatabase()
        {
            #region Add path prefix

            // Each array is a separate instance field, so prefixing changes only this object's
            // arrays, and each array is prefixed once per construction.
            AddPathPrefix(_pathSkillAxe);
            AddPathPrefix(_pathSkillChaos);
            AddPathPrefix(_pathSkillDrow);
            AddPathPrefix(_pathSkillDk);
            AddPathPrefix(_pathSkillSven);
            AddPathPrefix(_pathSkillPudge);
            AddPathPrefix(_pathSkillJugger);
            AddPathPrefix(_pathSkillGyo);
            AddPathPrefix(_pathSkillZeus);
            AddPathPrefix(_pathSkillWaiKing);
            AddPathPrefix(_pathSkillWind);
            AddPathPrefix(_pathSkillAM);
            AddPathPrefix(_pathSkillPA);
            AddPathPrefix(_pathSkillLina);
            AddPathPrefix(_pathSkillLycan);
            AddPathPrefix(_pathSkillOmini);

            #endregion
            // Skill data per character
            _skillData.Add(HeroId.Axe, new BaseSkillSet(_pathSkillAxe));
            _skillData.Add(HeroId.Chaos, new BaseSkillSet(_pathSkillChaos));
            _skillData.Add(HeroId.Drow, new BaseSkillSet(_pathSkillDrow));
            _skillData.Add(HeroId.DragonKnight, new BaseSkillSet(_pathSkillDk));
            _skillData.Add(HeroId.Seven, new BaseSkillSet(_pathSkillSven));
            _skillData.Add(HeroId.Butcher, new BaseSkillSet(_pathSkillPudge));
            _skillData.Add(HeroId.Jug, new BaseSkillSet(_pathSkillJugger));
            _skillData.Add(HeroId.Gyro, new BaseSkillSet(_pathSkillGyo));
            _skillData.Add(HeroId.Zeus, new BaseSkillSet(_pathSkillZeus));
            // HeroId.Skeleton uses the WaiKing path list.
            _skillData.Add(HeroId.Skeleton, new BaseSkillSet(_pathSkillWaiKing));
            _skillData.Add(HeroId.AntiMage, new BaseSkillSet(_pathSkillAM));
            _skillData.Add(HeroId.PhantomAssassin, new BaseSkillSet(_pathSkillPA));
            _skillData.Add(HeroId.Lina, new BaseSkillSet(_pathSkillLina));
            _skillData.Add(HeroId.Lycan, new BaseSkillSet(_pathSkillLycan));
            _skillData.Add(HeroId.Omni, new BaseSkillSet(_pathSkillOmini));


        }

        /// <summary>
        /// Rewrites the array in place: "Axe/Berserker" becomes "Data/SkillData/Axe/Berserker". A
        /// second call on the same array would add the prefix again.
        /// </summary>
        private void AddPathPrefix(string[] pathList)
        {
            for (int i = 0; i < pathList.Length; i++)
            {
                pathList[i] = PrefixDataPath + pathList[i];
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unregistered hero. skillId and skillLevel are passed
        /// to the hero's set unchanged.
        /// </summary>
        public BaseHeroSkill GetSkillData(HeroId id, int skillId, int skillLevel)
        {
            BaseSkillSet s = _skillData[id];
            return s.GetSkillData(skillId, skillLevel);
        }

        /// <summary>
        /// Also throws for an unregistered hero. Name and description come from that hero's set.
        /// </summary>
        public SkillTextDataStruct GetSkillTextData(HeroId heroId, int skillId)
        {
            return _skillData[heroId].GetTextData(skillId);
        }

        /// <summary>
        /// Same lookup as the other two methods: the answer for skillId comes from the hero's set.
        /// </summary>
        public bool IsPassive(HeroId heroId, int skillId)
        {
            return _skillData[heroId].IsPassive(skillId);
        }

    }
}
