using System.Resources;

namespace BPM.Resources
{
    /// <summary>
    /// The controls' UI strings, read by key from UIStrings.resx, embedded in this library.
    /// </summary>
    public class UIStrings
    {
        private static readonly ResourceManager _resources = new ResourceManager(typeof(UIStrings));

        public string this[string key]
        {
            get
            {
                return _resources.GetString(key);
            }
        }
    }
}
