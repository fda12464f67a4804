/*
 * Applies Harmony patches at startup that gate and power a belt recognised by its def name. A
 * prefix on apparel wearing refuses the belt to pawns below melee level 18. A prefix on incoming
 * damage looks for a living, spawned pawn attacker other than the target. If the target wears the
 * belt, the hit is marked absorbed, the original damage handling is skipped, and the
 * teleport-and-down sequence runs.
 */
using HarmonyLib;
using RimWorld;
using Verse;
using System.Collections.Generic;
using UnityEngine;

namespace FlyingRaijinMod
{
    [StaticConstructorOnStartup]
    public static class ModCore
    {
        static ModCore()
        {
            var harmony = new Harmony("dorrovex.flyingraijinbelt");
            // PatchAll picks up every HarmonyPatch class in this assembly, so both prefixes below
            // become active here.
            harmony.PatchAll();
            Log.Message("[FlyingRaijinMod] 飞雷神苦无注入成功！");
        }
    }

    [HarmonyPatch(typeof(Pawn_ApparelTracker), "Wear")]
    public static class Patch_ApparelTracker_Wear
    {
        [HarmonyPrefix]
        public static bool Prefix(Pawn_ApparelTracker __instance, Apparel newApparel)
        {
            // Any other apparel passes through, and returning true lets the original Wear run.
            if (newApparel == null || newApparel.def.defName != "Apparel_FlyingRaijinBelt")
            {
                return true;
            }

            Pawn pawn = __instance.pawn;
            if (pawn == null)
            {
                return true;
            }

            // A pawn without a skills tracker counts as level 0 and is refused. For example, level
            // 17 is refused and 18 is allowed.
            int meleeLevel = pawn.skills?.GetSkill(SkillDefOf.Melee).Level ?? 0;
            if (meleeLevel < 18)
            {
                Messages.Message(
                    $"【无法装备】{pawn.LabelShort} 的格斗等级不足18级（当前：{meleeLevel}），无法驾驭飞雷神！",
                    MessageTypeDefOf.RejectInput,
                    false);
                // Returning false skips the original Wear, so the belt is not put on.
                return false;
            }

            return true;
        }
    }

    [HarmonyPatch(typeof(Pawn_HealthTracker), "PreApplyDamage")]
    public static class Patch_HealthTracker_PreApplyDamage
    {
        [HarmonyPrefix]
        public static bool Prefix(Pawn_HealthTracker __instance, DamageInfo dinfo, out bool absorbed)
        {
            absorbed = false;

            if (__instance == null)
            {
                return true;
            }

            // The tracker's pawn is read by field name through reflection.
            Pawn pawn = Traverse.Create(__instance).Field("pawn").GetValue<Pawn>();
            if (pawn == null || pawn.Dead || !pawn.Spawned)
            {
                return true;
            }

            Pawn attacker = dinfo.Instigator as Pawn;
            if (attacker == null || attacker.Dead || !attacker.Spawned || attacker == pawn)
            {
                return true;
            }

            if (pawn.apparel == null || !HasFlyingRaijinBelt(pawn))
            {
                return true;
            }

            ExecuteFlyingRaijin(pawn, attacker);

            // Setting absorbed to true and returning false skips the original method, so the hit
            // deals no damage.
            absorbed = true;
            return false;
        }

        private static bool HasFlyingRaijinBelt(Pawn pawn)
        {
            List<Apparel> wornApparel = pawn.apparel.WornApparel;
            for (int i = 0; i < wornApparel.Count; i++)
            {
                if (wornApparel[i].def.defName == "Apparel_FlyingRaijinBelt")
                {
                    return true;
                }
            }
            return false;
        }

        private static void ExecuteFlyingRaijin(Pawn pawn, Pawn attacker)
        {
            Map map = pawn.Map;
            if (map == null)
            {
                return;
            }

            Vector3 vfxPos = pawn.Position.ToVector3Shifted();
            FleckMaker.ThrowLightningGlow(vfxPos, map, 2.0f);
            FleckMaker.ThrowSmoke(vfxPos, map, 2.5f);
            
            // Tries the first fleck def, falls back to the second, and draws nothing if neither
            // exists.
            FleckDef skillFleck = DefDatabase<FleckDef>.GetNamedSilentFail("PsycastAreaEffect") 
                               ?? DefDatabase<FleckDef>.GetNamedSilentFail("StaticPad");
            if (skillFleck != null)
            {
                FleckMaker.Static(vfxPos, map, skillFleck, 3f);
            }

            // Captured before the move so the message below points at the attacker's cell, which
            // the wearer then shares.
            IntVec3 attackerPos = attacker.Position;

            pawn.Position = attackerPos;
            pawn.Notify_Teleported(true, false);

            FleckMaker.ThrowAirPuffUp(pawn.Position.ToVector3Shifted(), map);

            // An attacker who is already downed takes no further damage.
            if (!attacker.Downed)
            {
                HealthUtility.DamageUntilDowned(attacker, true, null, null, null);
            }

            Messages.Message(
                "【飞雷神】" + attacker.LabelShort + " 被飞雷神偷屁股了！",
                new TargetInfo(attackerPos, map, false),
                MessageTypeDefOf.ThreatBig,
                false);
        }
    }
}
