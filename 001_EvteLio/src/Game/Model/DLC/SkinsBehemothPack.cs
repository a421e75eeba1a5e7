namespace Game.Model.DLC
{
    public class SkinsBehemothPack : IDLCItem
    {
        /// <summary>
        /// The pack's id; the store's own number for it is not recorded in this project.
        /// </summary>
        public static readonly ulong ID = 3;

        /// <summary>
        /// Makes the pack usable; called once the store reports it bought.
        /// </summary>
        public void Apply()
        {
            DLCSystem.Instance.MarkUsed(ID);
        }

        public string Name
        {
            get { return "Behemoth skins pack"; }
        }

        public string Description
        {
            get { return "Three more genestealer skins."; }
        }
    }
}
