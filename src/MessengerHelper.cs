public sealed class MessengerHelper : UnityEngine.MonoBehaviour
{
  private void Awake()
  {
    // Survives scene loads so the cleanup below runs on every new level.
    DontDestroyOnLoad(this.gameObject);
  }

  public void OnLevelWasLoaded(int unused)
  {
    Messenger.Cleanup();
  }
}
