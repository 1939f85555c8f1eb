/*
 * Shows the player's high score and leaderboard rank. An index update first submits the local high
 * score, then looks up the user stored in GameModel. The reply is a '|'-separated record: field 1
 * is shown as the score and the last field as a zero-based rank. When the lookup fails, the local
 * high score and a "1000+" rank are shown instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoUI : MonoSingleton<CharacterInfoUI>
{
    [SerializeField] private Text m_txtHighScores;
    [SerializeField] private Text m_txtRankIndex;
    
    private void Start ()
    {
        ApiSingleton<GameControl>.Api.OnUpdateIndexOfUser += OnUpdateIndexOfUser;
    }

    private void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.OnUpdateIndexOfUser -= OnUpdateIndexOfUser;
    }

    private void OnUpdateIndexOfUser(string userName)
    {
        // callBackGetIndex runs only after the score has been submitted, so the lookup that
        // follows sees the new score.
        MonoSingleton<dreamloLeaderBoard>.Api.AddScore(userName, MonoSingleton<GameModel>.Api.HighScore, callBackGetIndex);
    }

    public void callBackGetIndex()
    {
        MonoSingleton<dreamloLeaderBoard>.Api.GetSingleScoreByName(MonoSingleton<GameModel>.Api.MyUserRank.UserName, callbackUpdate, callbackError);
    }

    private void callbackError()
    {
        this.m_txtHighScores.text = SupportPokerUtility.GoldShowComma(MonoSingleton<GameModel>.Api.HighScore);
        this.m_txtRankIndex.text = "Rank <color=#03B050FF>1000+</color>";
    }

    private void callbackUpdate(string data)
    {
        // An empty reply leaves both texts as they were.
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        string[] param = data.Split('|');
        // A missing or non-numeric field 1 throws, and the catch falls back to the local high
        // score.
        try
        {
            this.m_txtHighScores.text = SupportPokerUtility.GoldShowComma(long.Parse(param[1]));
        }
        catch
        {
            this.m_txtHighScores.text = SupportPokerUtility.GoldShowComma(MonoSingleton<GameModel>.Api.HighScore);
        }
        // A last field that is not a rank (an error text) is answered as a failed lookup.
        int rankIndex;
        if (!int.TryParse(param[param.Length - 1], out rankIndex))
        {
            callbackError();
            return;
        }
        // The rank is zero-based, so a last field of "4" is shown as Rank 5.
        this.m_txtRankIndex.text = "Rank <color=#03B050FF>" + (rankIndex + 1) + "</color>";
    }
}
