/*
 * xUnit tests of what the mod's startup code does in the stub host. Wearing the belt is kept only
 * at Melee 18 or above, and a refusal prints a RejectInput message. A belt wearer hit by another
 * live, spawned pawn absorbs the hit, moves to that pawn's cell and downs it. Each listed variant
 * of that hit is left unabsorbed and leaves the attacker standing. xUnit builds a new instance for
 * each test, so the constructor gives every test fresh pawns and an empty output.
 */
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
    readonly StringWriter output = new();
    readonly Map map = new();
    readonly Pawn wearer, attacker;

    public ModCoreTests()
    {
        // A type's static constructor runs at most once per process, so later tests reuse what it
        // set up.
        RuntimeHelpers.RunClassConstructor(typeof(ModCore).TypeHandle);
        // The stub's messages are written to Console, so they land in this test's own output.
        Console.SetOut(output);
        // The pawns stand on different cells so that any move shows; skills starts null.
        wearer = new() { Map = map, Position = new() { x = 1, z = 1 } };
        attacker = new() { Map = map, Position = new() { x = 5, z = 7 } };
    }

    static Apparel Make(string defName) => new() { def = new() { defName = defName } };

    /// <summary>
    /// Returns whether the item is still worn, so a refused Wear shows as false.
    /// </summary>
    bool Wear(string defName)
    {
        Apparel apparel = Make(defName);
        wearer.apparel.Wear(apparel);
        return wearer.apparel.WornApparel.Contains(apparel);
    }

    bool Hit(Thing instigator)
    {
        new Pawn_HealthTracker(wearer).PreApplyDamage(new() { Instigator = instigator }, out bool absorbed);
        return absorbed;
    }

    [Theory]
    [InlineData(17, false)]
    [InlineData(18, true)]
    public void BeltNeedsMeleeLevel18(int level, bool worn)
    {
        // With a fresh tracker, 17 gives a refusal and 18 keeps the belt on.
        wearer.skills = new();
        wearer.skills.GetSkill(SkillDefOf.Melee).Level = level;
        Assert.Equal(worn, Wear(Belt));
        Assert.Equal(!worn, output.ToString().Contains("[RejectInput]"));
    }

    [Fact]
    public void PawnWithoutSkillsIsRefusedTheBeltButWearsOtherApparel()
    {
        // With skills still null, the belt is refused, but a parka is worn as usual.
        Assert.False(Wear(Belt));
        Assert.True(Wear("Apparel_Parka"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BeltWearerAbsorbsHitOnTheAttackersCellAndDownsIt(bool alreadyDowned)
    {
        // Added straight to the list so the Melee check in Wear is not reached.
        wearer.apparel.WornApparel.Add(Make(Belt));
        attacker.Downed = alreadyDowned;
        Assert.True(Hit(attacker));
        Assert.Equal(attacker.Position, wearer.Position);
        Assert.True(attacker.Downed);
        Assert.Contains("[ThreatBig]", output.ToString());
        // "is downed" is printed only when the attacker was still standing.
        Assert.Equal(!alreadyDowned, output.ToString().Contains("is downed"));
    }

    [Theory]
    [InlineData("no instigator")]
    [InlineData("dead attacker")]
    [InlineData("unspawned attacker")]
    [InlineData("self")]
    [InlineData("no belt")]
    [InlineData("dead wearer")]
    [InlineData("unspawned wearer")]
    public void OtherHitsGoOnToTheHostsHandling(string hit)
    {
        // Each case alters one condition of the absorbed setup above.
        wearer.apparel.WornApparel.Add(Make(hit == "no belt" ? "Apparel_Parka" : Belt));
        attacker.Dead = hit == "dead attacker";
        wearer.Dead = hit == "dead wearer";
        attacker.Map = hit == "unspawned attacker" ? null : map;
        wearer.Map = hit == "unspawned wearer" ? null : map;
        Assert.False(Hit(hit == "no instigator" ? null : hit == "self" ? wearer : attacker));
        Assert.False(attacker.Downed);
    }
}
