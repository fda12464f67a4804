// Starts the mod as the host does, then goes through the stand-in's Wear and PreApplyDamage, so
// the Harmony patches are what is tested.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using FlyingRaijinMod;
using RimWorld;
using Verse;
using Xunit;

public class ModCoreTests
{
    const string Belt = "Apparel_FlyingRaijinBelt";
    readonly StringWriter output = new StringWriter();
    readonly Map map = new Map();
    readonly Pawn wearer;
    readonly Pawn attacker;

    public ModCoreTests()
    {
        RuntimeHelpers.RunClassConstructor(typeof(ModCore).TypeHandle);
        Console.SetOut(output);
        wearer = new Pawn { LabelShort = "wearer", Map = map, Position = new IntVec3(1, 1) };
        attacker = new Pawn { LabelShort = "attacker", Map = map, Position = new IntVec3(5, 7) };
    }

    static Apparel Make(string defName) => new Apparel { def = new ThingDef { defName = defName } };

    bool Wear(string defName)
    {
        Apparel apparel = Make(defName);
        wearer.apparel.Wear(apparel);
        return wearer.apparel.WornApparel.Contains(apparel);
    }

    bool Hit(Thing instigator)
    {
        new Pawn_HealthTracker(wearer).PreApplyDamage(new DamageInfo { Instigator = instigator }, out bool absorbed);
        return absorbed;
    }

    [Theory]
    [InlineData(17, false)]
    [InlineData(18, true)]
    public void BeltNeedsMeleeLevel18(int level, bool worn)
    {
        wearer.skills = new Pawn_SkillTracker();
        wearer.skills.GetSkill(SkillDefOf.Melee).Level = level;
        Assert.Equal(worn, Wear(Belt));
        Assert.Equal(!worn, output.ToString().Contains("[RejectInput]"));
    }

    [Fact]
    public void PawnWithoutSkillsIsRefusedTheBeltButWearsOtherApparel()
    {
        Assert.False(Wear(Belt));
        Assert.True(Wear("Apparel_Parka"));
    }

    [Fact]
    public void BeltWearerAbsorbsHitOnTheAttackersCellAndDownsIt()
    {
        wearer.apparel.WornApparel.Add(Make(Belt));
        Assert.True(Hit(attacker));
        Assert.Equal(attacker.Position, wearer.Position);
        Assert.True(attacker.Downed);
        Assert.Contains("[ThreatBig]", output.ToString());
    }

    [Fact]
    public void AlreadyDownedAttackerIsNotDamagedAgain()
    {
        wearer.apparel.WornApparel.Add(Make(Belt));
        attacker.Downed = true;
        Assert.True(Hit(attacker));
        Assert.DoesNotContain("is downed", output.ToString());
    }

    [Theory]
    [InlineData("no instigator")]
    [InlineData("non-pawn")]
    [InlineData("dead attacker")]
    [InlineData("unspawned attacker")]
    [InlineData("self")]
    [InlineData("no belt")]
    [InlineData("dead wearer")]
    [InlineData("unspawned wearer")]
    public void OtherHitsGoOnToTheHostsHandling(string hit)
    {
        if (hit != "no belt")
        {
            wearer.apparel.WornApparel.Add(Make(Belt));
        }
        attacker.Dead = hit == "dead attacker";
        attacker.Map = hit == "unspawned attacker" ? null : map;
        wearer.Dead = hit == "dead wearer";
        wearer.Map = hit == "unspawned wearer" ? null : map;
        Thing instigator = hit == "no instigator" ? null : hit == "non-pawn" ? (Thing)Make("Apparel_Parka") : hit == "self" ? wearer : attacker;
        Assert.False(Hit(instigator));
        Assert.False(attacker.Downed);
    }
}
