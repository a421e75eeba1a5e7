/*
 * Game events reported for achievement tracking, such as attacks, unjamming, turn end, object
 * passing, marine exit, mission completion and room cleansing.
 */
namespace Game.Model.Achievements
{
    public enum AchievementActionMessages
    {
        Attack,
        Unjam,
        TurnEnded,
        CPUsed,
        PassObject,
        PickObject,
        MarineExit,
        MarineAwoken,
        Reinforcement,
        MissionFinished,
        MissionFinishedAnyDifficulty,
        AchievementReached,
        RoomCleansed,
        GenestealerEnteredControlRoom,
        SODAchievement,
        CustomizeBanner
    }
}
