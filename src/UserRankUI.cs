/*
 * Fills one leaderboard row with a UserRankInfo's rank, name and score, with the score formatted
 * by SupportPokerUtility.GoldShowComma.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserRankUI : MonoBehaviour
{
    [SerializeField]
    private Text m_txtRankIndex;
    [SerializeField]
    private Text m_txtUserName;
    [SerializeField]
    private Text m_txtDistance;

    public void Init(UserRankInfo userInfo) {
        m_txtRankIndex.text = userInfo.RankIndex.ToString();
        m_txtUserName.text = userInfo.UserName;
        m_txtDistance.text = SupportPokerUtility.GoldShowComma(userInfo.Scores);
    }
}
