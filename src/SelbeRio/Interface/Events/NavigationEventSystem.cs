/*
 * Holds one shared event hub for navigation, which getInstance makes lazily.
 */
namespace SelbeRio.Interface.Events
{
    /// <summary>
    /// Carries navigation requests to the Navigator and tells listeners when a navigation has
    /// finished. reset drops every listener.
    /// </summary>
    public class NavigationEventSystem
    {
        public delegate void NavigationDelegate(NavigationEventParams eventParams);

        public event NavigationDelegate NavigationStartEvent;
        public event NavigationDelegate NavigationCompleteEvent;

        private static NavigationEventSystem instance;

        public static NavigationEventSystem getInstance()
        {
            if (instance == null)
            {
                instance = new NavigationEventSystem();
                // Only the first getInstance after a reset subscribes the Navigator, so every
                // start dispatch reaches navigate before any listener added later.
                instance.NavigationStartEvent += eventParams => Navigation.Navigator.getInstance().navigate(eventParams);
            }
            return instance;
        }

        public static void reset()
        {
            // The next getInstance builds a fresh hub with only the Navigator on it; anyone still
            // holding the old instance keeps its old listeners.
            instance = null;
        }

        public void dispatchNavivigationStartEvent(NavigationEventParams eventParams)
        {
            if (NavigationStartEvent != null)
                NavigationStartEvent(eventParams);
        }

        public void dispatchNavigationCompleteEvent(NavigationEventParams eventParams)
        {
            if (NavigationCompleteEvent != null)
                NavigationCompleteEvent(eventParams);
        }
    }
}
