namespace prefabs
{
    /// <summary>
    /// Implemented by components that react to a NavigationEvent.
    /// </summary>
    public interface INavigationChangeListener
    {
        void OnNavigationChange(NavigationEvent evt);
    }
}
