// Stand-in for the game's classes and its IL hook class, which patches with Harmony.
using HarmonyLib;
using MonoMod.Cil;

namespace RoR2
{
    public enum BuffIndex { AffixRed, AffixWhite, AffixHaunted }

    public class CharacterBody
    {
        public float level, baseMaxHealth, levelMaxHealth, baseMoveSpeed, levelMoveSpeed, baseDamage, levelDamage,
            baseAttackSpeed, levelAttackSpeed, maxHealth, moveSpeed, damage, attackSpeed;
        HashSet<BuffIndex> buffs = new HashSet<BuffIndex>();

        public void AddBuff(BuffIndex buff)
        {
            buffs.Add(buff);
        }

        public bool HasBuff(BuffIndex buff)
        {
            return buffs.Contains(buff);
        }

        /// <summary>
        /// Unlike the game's, this stub reads no items or buffs: each stat is base plus per-level
        /// gain times (level - 1), times a multiplier of 1f.
        /// </summary>
        public void RecalculateStats()
        {
            float levelBonus = level - 1f;
            float health = baseMaxHealth + levelMaxHealth * levelBonus;
            float healthMultiplier = 1f;
            maxHealth = health * healthMultiplier;
            float speed = baseMoveSpeed + levelMoveSpeed * levelBonus;
            float speedMultiplier = 1f;
            moveSpeed = speed * speedMultiplier;
            float damageTotal = baseDamage + levelDamage * levelBonus;
            float damageMultiplier = 1f;
            damage = damageTotal * damageMultiplier;
            float attackSpeedTotal = baseAttackSpeed + levelAttackSpeed * levelBonus;
            float attackSpeedMultiplier = 1f;
            attackSpeed = attackSpeedTotal * attackSpeedMultiplier;
        }
    }
}

namespace IL.RoR2
{
    public static class CharacterBody
    {
        static ILContext.Manipulator manipulators;
        static Harmony harmony = new Harmony("IL.RoR2.CharacterBody");

        public static event ILContext.Manipulator RecalculateStats
        {
            add
            {
                manipulators += value;
                Repatch();
            }
            remove
            {
                manipulators -= value;
                Repatch();
            }
        }

        /// <summary>
        /// Unpatching first keeps a single transpiler, which reruns every current manipulator on
        /// the method's instructions.
        /// </summary>
        static void Repatch()
        {
            var method = typeof(global::RoR2.CharacterBody).GetMethod(nameof(RecalculateStats));
            harmony.Unpatch(method, HarmonyPatchType.Transpiler, harmony.Id);
            harmony.Patch(method, transpiler: new HarmonyMethod(typeof(CharacterBody), nameof(Transpiler)));
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var il = new ILContext(instructions);
            manipulators?.Invoke(il);
            return il.Instrs;
        }
    }
}
