namespace GarroTix.SaveGameSystem
{
    /// <summary>
    /// Interfaces for data features
    /// </summary>
    public interface ISaveGameController
    {
        /// <summary>
        /// SaveGameSystem.Init passes its slot count here, currently 3.
        /// </summary>
        void Init(int maxSlotNums);

        string New();

        string Save();

        void Load(string gameData);

        void Delete(int slotNum);

    }
}
