/// <summary>
/// Callback type that takes a single goToShop flag and returns nothing.
/// </summary>
public delegate void BuyCallbackDelegate(bool goToShop);
