/*
 * Reads and writes named integers, with a caller-given default when reading.
 */
namespace GarroTix.Achievements
{
    public interface ITrackerData
    {
        int GetInt(string propName, int defaultValue);

        void SetInt(string propName, int value);
    }
}
