/*
 * Doubles max health for bodies with the AffixWhite buff, multiplies move speed by 1.5 with
 * AffixRed, and with AffixHaunted doubles damage and divides attack speed by 1.5, by patching the
 * IL of CharacterBody.RecalculateStats. The hook uses one cursor that only moves forward, so the
 * four stats must be found in this order: health, move speed, damage, attack speed. For each stat
 * it finds the base-plus-level field loads, then the next store to a local followed by a 1f load,
 * and inserts code after that store to scale the local. If any pattern is missing, GotoNext throws
 * and the patch is not applied.
 */
using System;
using UnityEngine;
using BepInEx;
using RoR2;
using R2API;
using MonoMod.Cil;
using Mono.Cecil.Cil;

namespace DalriTix {
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin("com.DalriTix.EliteItemsSuckLess", "Elite Items Suck Less", "1.0.2")]
    public class EliteItemsSuckLess : BaseUnityPlugin
    {
        public void Awake()
        {
            // Registering the IL hook rewrites RecalculateStats once, so every later stat
            // recalculation runs the patched code.
            IL.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;
        }

        private void CharacterBody_RecalculateStats(ILContext il)
        {
            var c = new ILCursor(il);
            // The out parameter of MatchStloc overwrites this with the index of the local that
            // receives the computed health.
            int healthLocalIndex = 0;
            c.GotoNext(
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.baseMaxHealth)),
                x => x.MatchLdarg(0),
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.levelMaxHealth)));
            c.GotoNext(
                x => x.MatchStloc(out healthLocalIndex),
                x => x.MatchLdcR4(1f)
            );
            // Moving past the stloc makes the inserted code run after the store and before the 1f
            // load.
            c.Index++;
            c.Emit(OpCodes.Ldarg_0);
            // For example, a body with AffixWhite and computed health 100 gets factor 2f, so the
            // local becomes 200.
            c.EmitDelegate<Func<CharacterBody, float>>(self =>
            {
                return self.HasBuff(BuffIndex.AffixWhite)? 2f : 1f;
            });
            // The stack holds the factor and then the local, and Mul followed by Stloc writes
            // their product back into the same local.
            c.Emit(OpCodes.Ldloc, healthLocalIndex);
            c.Emit(OpCodes.Mul);
            c.Emit(OpCodes.Stloc, healthLocalIndex);

            int speedLocalIndex = 0;
            // This search starts where the health insert ended, so the speed pattern must come
            // later in the method.
            c.GotoNext(
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.baseMoveSpeed)),
                x => x.MatchLdarg(0),
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.levelMoveSpeed))
            );
            c.GotoNext(
                x => x.MatchStloc(out speedLocalIndex),
                x => x.MatchLdcR4(1f)
            );
            c.Index++;
            c.Emit(OpCodes.Ldarg_0);
            c.EmitDelegate<Func<CharacterBody, float>>(self =>
            {
                return self.HasBuff(BuffIndex.AffixRed)? 1.5f : 1f;
            });
            c.Emit(OpCodes.Ldloc, speedLocalIndex);
            c.Emit(OpCodes.Mul);
            c.Emit(OpCodes.Stloc, speedLocalIndex);

            int damageLocalIndex = 0;
            c.GotoNext(
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.baseDamage)),
                x => x.MatchLdarg(0),
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.levelDamage))
            );
            c.GotoNext(
                x => x.MatchStloc(out damageLocalIndex),
                x => x.MatchLdcR4(1f)
            );
            c.Index++;
            c.Emit(OpCodes.Ldarg_0);
            c.EmitDelegate<Func<CharacterBody, float>>(self =>
            {
                return self.HasBuff(BuffIndex.AffixHaunted)? 2f : 1f;
            });
            c.Emit(OpCodes.Ldloc, damageLocalIndex);
            c.Emit(OpCodes.Mul);
            c.Emit(OpCodes.Stloc, damageLocalIndex);

            int attackSpeedLocalIndex = 0;
            c.GotoNext(
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.baseAttackSpeed)),
                x => x.MatchLdarg(0),
                x => x.MatchLdfld<CharacterBody>(nameof(CharacterBody.levelAttackSpeed))
            );
            c.GotoNext(
                x => x.MatchStloc(out attackSpeedLocalIndex),
                x => x.MatchLdcR4(1f)
            );
            c.Index++;
            c.Emit(OpCodes.Ldarg_0);
            c.EmitDelegate<Func<CharacterBody, float>>(self =>
            {
                // With a factor of 1/1.5 (about 0.667), an attack speed of 1.2 becomes 0.8.
                return self.HasBuff(BuffIndex.AffixHaunted)? 1f/1.5f : 1f;
            });
            c.Emit(OpCodes.Ldloc, attackSpeedLocalIndex);
            c.Emit(OpCodes.Mul);
            c.Emit(OpCodes.Stloc, attackSpeedLocalIndex);
        }
    }
}
