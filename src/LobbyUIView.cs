/*
 * Decides what the lobby shows once GameControl has loaded saved properties. If the stored user
 * name is empty it shows the name-entry panel, and otherwise it calls CharacterInfoUI's index
 * callback. Start initializes the leaderboard.
 */
using UnityEngine;

public class LobbyUIView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_panelInputName;
    [SerializeField]
    private LeaderboardUI leaderboard;

    private void Awake()
    {
        ApiSingleton<GameControl>.Api.onLoadPropertyAfterLoad += onLoadPropertyAfterLoad;
    }

    void onLoadPropertyAfterLoad(ActiveProperties obj)
    {
        var userRank = ApiSingleton<GameControl>.Api.GetMyUserRank();
        if (userRank.UserName.Length == 0)
        {
            m_panelInputName.SetActive(true);
        }
        else
        {
            MonoSingleton<CharacterInfoUI>.Api.callBackGetIndex();
        }
    }

    void Start()
    {
        leaderboard.Init();
    }
}
