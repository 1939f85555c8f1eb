using System;

/// <summary>
/// Defines all the methods necessary to set up a singleton pattern (based on reflection policy)
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class ApiSingleton<T> where T : ApiSingleton<T>, new()
{
    private static T _api;

    public static T Api
    {
        get
        {
            // Created lazily on first access. The new() constraint guarantees a parameterless
            // constructor.
            if (_api == null)
            {
                _api = Activator.CreateInstance<T>();
            }
            return _api;
        }
    }
}
