/*
 * Carries one navigation event: its phase (START or COMPLETE), the kind of place being navigated
 * to, and an optional target name.
 */
namespace SelbeRio.Interface.Events
{
    public class NavigationEventParams
    {
        public EventType type;
        public string navigationTarget;
        public NavigationTargetType targetType;

        /// <summary>
        /// Omitting navigationTarget stores an empty string rather than null.
        /// </summary>
        public NavigationEventParams(EventType type, NavigationTargetType targetType, string navigationTarget = "")
        {
            this.type = type;
            this.navigationTarget = navigationTarget;
            this.targetType = targetType;
        }

        public enum EventType
        {
            START = 0,
            COMPLETE = 1
        }

        public enum NavigationTargetType
        {
            CAPITOL = 0,
            GAME = 1,
            GAME_DIFICULTY = 2,
            MOVIE = 3,
            MAIN = 4
        }
    }
}
