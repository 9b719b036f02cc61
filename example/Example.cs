#:project ../src/EliteItemsSuckLess.csproj
#:property PublishAot=false
// Loads the plug-in as the mod loader does, then prints the stats of a body with the buffs named.
using RoR2;

new DalriTix.EliteItemsSuckLess().Awake();
var body = new CharacterBody { level = 2, baseMaxHealth = 100, levelMaxHealth = 20, baseMoveSpeed = 6, levelMoveSpeed = 1,
    baseDamage = 12, levelDamage = 3, baseAttackSpeed = 1, levelAttackSpeed = 0.5f };
foreach (var name in args)
    body.AddBuff(Enum.Parse<BuffIndex>(name));
body.RecalculateStats();
Console.WriteLine($"health {body.maxHealth}, move speed {body.moveSpeed}, damage {body.damage}, attack speed {body.attackSpeed}");
