// Part of the plain stand-in for the game host (see Verse.cs).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Verse;

namespace RimWorld;

public class Pawn_ApparelTracker
{
    public Pawn pawn;
    public List<Apparel> WornApparel = new();

    /// <summary>
    /// Only appends the item, whereas the game's Wear also removes worn apparel that clashes with
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Wear(Apparel newApparel) => WornApparel.Add(newApparel);
}

public static class SkillDefOf
{
    public static SkillDef Melee = new() { defName = "Melee" };
}

public static class MessageTypeDefOf
{
    public static MessageTypeDef RejectInput = new() { defName = "RejectInput" };
    public static MessageTypeDef ThreatBig = new() { defName = "ThreatBig" };
}
