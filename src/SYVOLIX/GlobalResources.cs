/*
 * Enums shared across the game. GameState is the one the scenery scripts check: gradient cycling
 * and the parallax and bounce drops run only while it is Playing.
 */
namespace SYVOLIX
{
public enum GameState
{
    Waiting,
    Playing,
    Ended,
    Exited
}

public enum GameMode
{
    NORMAL,
    HARD,
    Challenge
}

public enum UserKey
{
    TimeSpan,
    HighScore,
    GoldBalance,
    Avatars,
    VideoAvatarCount
}

public enum SFXType
{
    BUTTON,
    GAMEOVER,
    ALERT,
    GIFT
}

public enum ImageComponent {
    GAMETITLE
}

public enum TextComponent {
    START,
    CUSTOM,
    IAP,
    INST,
    GIFT,

	NEWAVATAR,
	ADDCHANCE
}

public enum Volume {
	Unmute,
	Mute
}

public enum Alerts {
}
}
