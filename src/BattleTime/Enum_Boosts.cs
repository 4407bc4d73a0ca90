using SimpleJson2;

namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Бусты, которые мы можем купить
    /// </summary>
    public enum Enum_Boosts
    {
        ArmyArmor = 0,
        ArmyPower = 1,
        ArmySpeed = 2,
        BuildingArmor = 3,
        BuildingPower = 4,
        BuildingSpeed = 5,
        WarEnergy = 6,
        WarTrophy = 7,
        /// <summary>
        /// Count is not a boost: it equals the number of members above it, so it must stay one past
        /// the last value.
        /// </summary>
        Count = 8,
    }
}
