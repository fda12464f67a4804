// A plain stand-in for the game host, which cannot be had here: only what src/ModCore.cs calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RimWorld;
using UnityEngine;

namespace Verse;

public class StaticConstructorOnStartup : Attribute { }

public static class Log
{
    public static void Message(string text) => Console.WriteLine(text);
}

public class Def
{
    public string defName;
}

public class ThingDef : Def { }

public class FleckDef : Def { }

public class SkillDef : Def { }

public class MessageTypeDef : Def { }

public static class DefDatabase<T> where T : Def
{
    static readonly Dictionary<string, T> defs = new();

    public static void Add(T def) => defs[def.defName] = def;

    public static T GetNamedSilentFail(string defName) => defs.TryGetValue(defName, out T def) ? def : null;
}

public class Map { }

public struct IntVec3
{
    public int x, z;

    public Vector3 ToVector3Shifted() => new() { x = x + 0.5f, z = z + 0.5f };

    public override string ToString() => $"({x}, {z})";
}

public struct TargetInfo
{
    public IntVec3 Cell;

    public TargetInfo(IntVec3 cell, Map map, bool allowNullMap) => Cell = cell;
}

public class Thing
{
    public ThingDef def;
    public Map Map;
    public IntVec3 Position;

    /// <summary>
    /// Spawned is tied to Map here, whereas in the game a thing keeps its own spawned state.
    /// </summary>
    public bool Spawned => Map != null;
}

public class Apparel : Thing { }

public class Pawn : Thing
{
    public string LabelShort;
    public bool Dead, Downed;
    public Pawn_SkillTracker skills;
    public Pawn_ApparelTracker apparel;

    public Pawn() => apparel = new() { pawn = this };

    public void Notify_Teleported(bool endCurrentJob, bool resetTweenedPos) { }
}

public class Pawn_HealthTracker
{
    Pawn pawn;

    public Pawn_HealthTracker(Pawn pawn) => this.pawn = pawn;

    /// <summary>
    /// Never absorbs the hit here, whereas the game's version lets worn apparel absorb it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PreApplyDamage(DamageInfo dinfo, out bool absorbed) => absorbed = false;
}

public struct DamageInfo
{
    public Thing Instigator;
}

public static class HealthUtility
{
    /// <summary>
    /// Only sets Downed and prints, whereas the game inflicts wounds until the pawn is downed.
    /// </summary>
    public static void DamageUntilDowned(Pawn p, bool allowBleedingWounds, Def damageDef, ThingDef weapon, Def partGroup)
    {
        p.Downed = true;
        Console.WriteLine(p.LabelShort + " is downed");
    }
}

public class SkillRecord
{
    public int Level;
}

public class Pawn_SkillTracker
{
    readonly Dictionary<SkillDef, SkillRecord> records = new();

    public SkillRecord GetSkill(SkillDef def) => records.TryGetValue(def, out SkillRecord record) ? record : records[def] = new();
}

public static class Messages
{
    public static void Message(string text, MessageTypeDef def, bool historical) => Console.WriteLine($"[{def.defName}] {text}");

    public static void Message(string text, TargetInfo target, MessageTypeDef def, bool historical) => Message($"{text} at {target.Cell}", def, historical);
}

// The renderer is not rebuilt: these draw nothing.
public static class FleckMaker
{
    public static void ThrowLightningGlow(Vector3 loc, Map map, float size) { }

    public static void ThrowSmoke(Vector3 loc, Map map, float size) { }

    public static void ThrowAirPuffUp(Vector3 loc, Map map) { }

    public static void Static(Vector3 loc, Map map, FleckDef def, float scale) { }
}
