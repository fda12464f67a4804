// Does the host's part: loads Defs/, starts the mod, then a pawn wears args[1] and is hit.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using RimWorld;
using Verse;

foreach (string file in Directory.GetFiles("Defs", "*.xml"))
{
    foreach (XElement defName in XDocument.Load(file).Descendants("ThingDef").Elements("defName"))
    {
        DefDatabase<ThingDef>.Add(new() { defName = defName.Value });
    }
}
// Running the static constructor of each type marked StaticConstructorOnStartup is how the mod's
// startup code runs here, before any pawn exists.
foreach (Type type in Assembly.LoadFrom("Assemblies/FlyingRaijinMod.dll").GetTypes())
{
    if (type.IsDefined(typeof(StaticConstructorOnStartup)))
    {
        RuntimeHelpers.RunClassConstructor(type.TypeHandle);
    }
}

Map map = new();
Pawn pawn = new() { Map = map, skills = new() };
Pawn attacker = new() { LabelShort = "Attacker", Map = map, Position = new() { x = 4, z = 6 } };
// args[0] is the Melee level; a missing or non-numeric argument throws before anything is worn.
pawn.skills.GetSkill(SkillDefOf.Melee).Level = int.Parse(args[0]);
// An unknown defName still gets a fresh ThingDef of that name, so any string can be tried on.
Apparel apparel = new() { def = DefDatabase<ThingDef>.GetNamedSilentFail(args[1]) ?? new() { defName = args[1] } };
pawn.apparel.Wear(apparel);
// The pawn's Position is never set, so it starts at (0, 0); the printed positions show whether it
// moved to the attacker's (4, 6).
new Pawn_HealthTracker(pawn).PreApplyDamage(new() { Instigator = attacker }, out bool absorbed);
Console.WriteLine($"worn {pawn.apparel.WornApparel.Contains(apparel)}, absorbed {absorbed}, pawn at {pawn.Position}, attacker at {attacker.Position}, downed {attacker.Downed}");
