namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Все события, которые могут произойти в игре
    /// </summary>
    public enum Event_Name
    {
        /// <summary>
        /// Игрок решил пройти уровень, который был ему доступен, но не завершен

        /// </summary>
        CampaignBonus_FromNavigator = 0,
        /// <summary>
        /// Уровень сгенерирован после нажатия кнопки "Играть"

        /// </summary>
        LevelStart = 1,
        /// <summary>
        /// Уровень на паузе

        /// </summary>
        LevelPause = 2,
        /// <summary>
        /// Уровень провален, игрок потерял все жизни

        /// </summary>
        LevelDefeat = 3,
        /// <summary>
        /// Уровень завершен, игрок все победил

        /// </summary>
        LevelVictory = 4,
        /// <summary>
        /// Результат прохождения уровня - бонус-кубы и разового вознаграждения (если первый раз)

        /// </summary>
        LevelBonus_FromVictory = 5,
        /// <summary>
        /// Игрок нажал на кнопку "Играть" в начале уровня

        /// </summary>
        LevelPlay_FromStart = 6,
        /// <summary>
        /// Игрок нажал на кнопку "Играть" в экране паузы

        /// </summary>
        LevelPlay_FromPause = 7,
        /// <summary>
        /// Игрок нажал на кнопку "Пипсы" в начале уровня

        /// </summary>
        LevelSkip_FromStart = 8,
        /// <summary>
        /// Игрок нажал на кнопку "Пипсы" после проигрыша уровня

        /// </summary>
        LevelSkip_FromDefeat = 9,
        /// <summary>
        /// Игрок нажал на кнопку "Пипсы" в экране паузы

        /// </summary>
        LevelRestart_FromPause = 10,
        /// <summary>
        /// Игрок нажал на кнопку "Пипсы" после проигрыша уровня

        /// </summary>
        LevelRestart_FromDefeat = 11,
        /// <summary>
        /// Игрок нажал на кнопку "Пипсы" после победы уровня

        /// </summary>
        LevelRestart_FromVictory = 12,
        /// <summary>
        /// Игрок решил не проходить этот уровень прямо сейчас (уровень был ему доступен, но не завершен)

        /// </summary>
        LevelQuit_FromStart = 13,
        /// <summary>
        /// Выйти в навигатор кампании с экрана паузы

        /// </summary>
        LevelQuit_FromPause = 14,
        /// <summary>
        /// Выйти в навигатор кампании с экрана проигрыша

        /// </summary>
        LevelQuit_FromDefeat = 15,
        /// <summary>
        /// Выйти в навигатор кампании с экрана победы

        /// </summary>
        LevelQuit_FromVictory = 16,
        /// <summary>
        /// Игрок нажал на баннер, чтобы углубиться в акцию спец. предложения

        /// </summary>
        Campaign_Navigator_BannerClick = 17,
        /// <summary>
        /// Игрок впервые увидел страницу со спец. предложением второго дня

        /// </summary>
        Campaign_SpecialPackSale_Show = 18,
        /// <summary>
        /// Игрок впервые, по кнопке, увидел страницу с описанием того, что может получить в рамках спец. предложения

        /// </summary>
        Campaign_SpecialPackHelp_Show = 19,
        /// <summary>
        /// Показать пакеты воен-энергии

        /// </summary>
        Campaign_Products_Show = 20,
        /// <summary>
        /// Был совершен клик по пакету с ВЭ

        /// </summary>
        Campaign_Products_InitiatePurchase = 21,
        /// <summary>
        /// Покупка подтверждена и обработана

        /// </summary>
        Campaign_Products_ProcessPurchase = 22,
        /// <summary>
        /// Скрыть пакеты воен-энергии

        /// </summary>
        Campaign_Products_Hide = 23,
        /// <summary>
        /// Прокачка навыка героев

        /// </summary>
        Campaign_Heroes_SkillUp = 24,
        /// <summary>
        /// Прокачка бустов для каждого шагающего героя в отдельности

        /// </summary>
        Campaign_Heroes_BoostUp = 25,
        /// <summary>
        /// Показать окно с отказом, когда на прокачку навыков не хватает воен-энергии (вариант подтверждения)

        /// </summary>
        Campaign_Heroes_NoMoreMoney_Accept = 26,
        /// <summary>
        /// Показать окно с отказом, когда на прокачку навыков не хватает воен-энергии (вариант отказа)

        /// </summary>
        Campaign_Heroes_NoMoreMoney_Reject = 27,
        /// <summary>
        /// Показать окно с состоянием героев

        /// </summary>
        Campaign_Heroes_Show = 28,
        /// <summary>
        /// Скрыть окно с состоянием герое

        /// </summary>
        Campaign_Heroes_Hide = 29,
        /// <summary>
        /// Прокачка бустов напрямую из игры (была нажата ячейка, в которую можно вставить буст на время уровня)

        /// </summary>
        Level_Boost_UseByEnergy = 30,
        /// <summary>
        /// Прокачка бустов напрямую из игры (была нажата ячейка, в которую можно вставить буст на время уровня)

        /// </summary>
        Level_Boost_UseByStar = 31,
    }
}
