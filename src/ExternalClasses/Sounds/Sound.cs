/*
 * One sound-effect entry from content XML: a lookup name and a content path.
 */
namespace ExternalClasses.Sounds
{
    public class Sound
    {
        public string Name;
        public string Path;
    }
}
