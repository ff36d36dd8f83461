/*
 * Heroes by id. None is 0, the default of an unset value. Axe through Timbersaw count up from 1 to
 * 28, and Empty is set apart at -1.
 */
namespace Hero.Data
{
    public enum HeroId
    {
        None = 0,
        Axe,
        Chaos,
        Drow,
        DragonKnight,
        Seven,
        Butcher,
        Jug,
        Gyro,
        Zeus,
        Skeleton,
        AntiMage,
        PhantomAssassin,
        Lina,
        Lycan,
        Omni,
        WindRunner,
        Sniper,
        Luna,
        EmberSpirit,
        CrystalMaiden,
        Doom,
        Vi,
        Queen,
        MonkeyKing,
        NatureProphet,
        Enigma,
        Necro,
        Timbersaw,
        Empty = -1
    }
}
