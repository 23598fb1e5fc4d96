/*
 * Pointer and selection event kinds with fixed values 0 to 11, so stored numbers keep their
 * meaning.
 */
namespace SELBETO
{
    public enum EventTriggerType
    {
        OnClick = 0,
        OnDown = 1,
        OnEnter = 2,
        OnExit = 3,
        OnUp = 4,
        OnSelect = 5,
        OnUpdateSelect = 6,
        OnDrag = 7,
        OnBeginDrag = 8,
        OnEndDrag = 9,
        OnDbClick = 10,
        OnScroll = 11
    }
}
