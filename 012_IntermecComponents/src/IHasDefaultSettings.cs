namespace Intermec.Components
{
    /// <summary>
    /// Forces certain components to have UseDefaultSettings
    /// </summary>
    public interface IHasDefaultSettings
    {
        /// <summary>
        /// If this is true, then the component will not load any settings
        /// first. This is for applications that wish to customize these settings
        /// </summary>
        bool UseDefaultSettings { get; set; }
    }
}
