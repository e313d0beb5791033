/*
 * Popup placement codes; the Play Games client's SetGravityForPopups takes one of these values.
 */
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Bounding box gravity types. These can control the placement of popups on the screen. This
    /// is a value type intended to mimic the behavior in Android's Gravity class.
    /// </summary>
    public enum Gravity {
        TOP = 0x30,
        BOTTOM = 0x50,
        LEFT = 0x03,
        RIGHT = 0x05,
        CENTER_HORIZONTAL = 0x01,
    }
}
