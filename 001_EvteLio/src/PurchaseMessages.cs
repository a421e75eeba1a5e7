/// <summary> Define messages exchanged 
/// between purchase parts. </summary>
public enum PurchaseMessages
{
	/// <summary>
	/// OrderIdResponse is 0. DLCInstalled is last, at 2.
	/// </summary>
	OrderIdResponse,
	PurchaseItemsResponse,
	DLCInstalled
}
