namespace GarroTix.Core
{
	/// <summary>
	/// Interface for Data Sources
	/// </summary>
    public interface IDataSource
    {	//////////////////////////////////////
		// properties
		//////////////////////////////////////
		
		// the data
        string Data { get; }
		
		//////////////////////////////////////
		// methods
		//////////////////////////////////////
		
		// encode and decode the encoded data
        string LoadData(string dataSourceName);
	
		// encode the data, should we encode? this is a cipher stream
		// and can't be seen as xml
        void SaveData(string dataSourceName, string data);
	
		// reset the saved data
		void Reset(string dataSourceName);	
    }
}
