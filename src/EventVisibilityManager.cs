/// <summary>
/// Enumerates four help screen and dialog identifiers, with no other logic.
/// </summary>
public class EventVisibilityManager {

    public enum HelpEvents {
        InstructionScreen,
        TiltSpeedDialog,
        RateMeDialog,
        WatchVideoDialog,
    }
}
