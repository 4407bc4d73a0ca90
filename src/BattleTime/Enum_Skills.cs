using SimpleJson2;

namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Коды всех скиллов, которые мы можем купить
    /// </summary>
    public enum Enum_Skills
    {
        /// <summary>
        /// These are the same names and values as Enum_Boosts, member for member, ending with
        /// Count.
        /// </summary>
        ArmyArmor = 0,
        ArmyPower = 1,
        ArmySpeed = 2,
        BuildingArmor = 3,
        BuildingPower = 4,
        BuildingSpeed = 5,
        WarEnergy = 6,
        WarTrophy = 7,
        Count = 8,
    }
}
