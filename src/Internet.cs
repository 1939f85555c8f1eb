using UnityEngine;

public class Internet : MonoSingleton<Internet>
{
    //check if we have internet connection
    public bool ConnectionAvailable()
    {
        return CheckNetworkConnection();
    }

    #region check internet connection
    //returns true when the device reports the network as reachable, else false
    bool CheckNetworkConnection()
    {
        bool valueToReturn = false;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            valueToReturn = true;
        }
        return valueToReturn;
    }
    #endregion
}
