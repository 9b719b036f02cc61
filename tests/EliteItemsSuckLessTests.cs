/*
 * Checks on one level-2 body that each elite buff changes only the stats it is expected to change,
 * once the plug-in's hook is in place.
 */
using RoR2;
using Xunit;

public class EliteItemsSuckLessTests
{
    // Each Awake adds a hook, so it is called once.
    static EliteItemsSuckLessTests()
    {
        new DalriTix.EliteItemsSuckLess().Awake();
    }

    /// <summary>
    /// With level 2 the level bonus is 1, so the null row's baseline is 100 + 20 = 120 health, 6 +
    /// 1 = 7 speed, 12 + 3 = 15 damage and 1 + 0.5 = 1.5 attack speed.
    /// </summary>
    [Theory]
    [InlineData(null, 120f, 7f, 15f, 1.5f)]
    [InlineData(BuffIndex.AffixWhite, 240f, 7f, 15f, 1.5f)]
    [InlineData(BuffIndex.AffixRed, 120f, 10.5f, 15f, 1.5f)]
    [InlineData(BuffIndex.AffixHaunted, 120f, 7f, 30f, 1f)]
    public void Elite_buff_scales_its_stats(BuffIndex? buff, float health, float speed, float damage, float attackSpeed)
    {
        var body = new CharacterBody { level = 2, baseMaxHealth = 100, levelMaxHealth = 20, baseMoveSpeed = 6, levelMoveSpeed = 1,
            baseDamage = 12, levelDamage = 3, baseAttackSpeed = 1, levelAttackSpeed = 0.5f };
        if (buff != null)
            body.AddBuff(buff.Value);
        body.RecalculateStats();
        Assert.Equal((health, speed, damage, attackSpeed), (body.maxHealth, body.moveSpeed, body.damage, body.attackSpeed));
    }
}
