/*
 * Shows a leaderboard panel. Init looks up the row pool and wires the open and close buttons and
 * GameControl's rank event. Opening logs an analytics event, requests an ad and activates the
 * panel. One frame later it shows the loading indicator and asks dreamloLeaderBoard for scores.
 * The callback parses the JSON reply into UserRankInfo entries, then respawns one UserRankUI row
 * per entry under the content transform and hides the loading indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour
{
    public List<UserRankInfo> UserRankList;
    [SerializeField]
    private Button m_ButtonOpen;
    [SerializeField]
    private Button m_ButtonClose;
    [SerializeField]
    private GameObject m_loading;
    [SerializeField]
    private RectTransform m_panelInputName;
    [SerializeField]
    private SpawnPool m_userRankPool;
    [SerializeField]
    private Transform m_userPrefab;
    [SerializeField]
    private RectTransform m_content;
    private string UserNameKey = "username";
    [SerializeField]
    private string m_poolName = "UserRank";

    /// <summary>
    /// Must run before OpenLeaderboard, because the list is created here and the pool found under
    /// m_poolName replaces any pool assigned in the inspector.
    /// </summary>
    public void Init()
    {
        UserRankList = new List<UserRankInfo>();
        m_userRankPool = PoolManager.Pools[m_poolName];
        ApiSingleton<GameControl>.Api.OnUpdateRankInfo += OnUpdateRankInfo;
        m_ButtonOpen.onClick.AddListener(OpenLeaderboard);
        m_ButtonClose.onClick.AddListener(CloseLeaderboard);
    }

    private void CloseLeaderboard()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The list is replaced outright, and the rows on screen change only when UpdateRankList next
    /// runs.
    /// </summary>
    private void OnUpdateRankInfo(List<UserRankInfo> obj)
    {
        UserRankList = obj;
    }

    public void OpenLeaderboard()
    {
        FirebaseAnalytics.LogEvent("Open_Leaderboard");
        MonoSingleton<GoogleMobileAdsDemoScript>.Api.ShowAds(30, 20);
        this.gameObject.SetActive(true);
        StartCoroutine(doShowItem());
    }

    private IEnumerator doShowItem()
    {
        yield return null;
        m_loading.SetActive(true);

        var userRank = ApiSingleton<GameControl>.Api.GetMyUserRank();
        MonoSingleton<dreamloLeaderBoard>.Api.LoadScores(CallbackUpdateData);
    }

    private void CallbackUpdateData(string Data)
    {
        // When the data is null or empty, the old list is kept and redrawn unchanged.
        if (!string.IsNullOrEmpty(Data))
        {
            UserRankList.Clear();
            JSONObject j = new JSONObject(Data);
            j.type = JSONObject.Type.OBJECT;

            JSONObject arrayList = j["dreamlo"]["leaderboard"]["entry"];

            arrayList.type = JSONObject.Type.ARRAY;
            Debug.Log("arrayList leggth " + Data);
            // Takes the smaller of the entry count and MaxLeaderboard, so 25 entries with a
            // maximum of 10 give 10 rows.
            int maxLoop = arrayList.Count >= MonoSingleton<GameModel>.Api.MaxLeaderboard ? MonoSingleton<GameModel>.Api.MaxLeaderboard : arrayList.Count;
            for (int i = 0; i < maxLoop; i++)
            {
                JSONObject jo = arrayList[i];
                // Ranks follow array order starting at 1, and '+' in names becomes a space.
                UserRankList.Add(new UserRankInfo
                {
                    RankIndex = i + 1,
                    UserName = jo["name"].str.Replace('+', ' '),
                    Scores = long.Parse(jo["score"].str),
                });
            }
        }
        UpdateRankList();
    }

    public void UpdateRankList()
    {
        updateRankListUI();
    }

    private void updateRankListUI()
    {
        // Despawns every pooled row first, so reopening the panel does not stack a second set of
        // rows.
        clearList();
        foreach (var userRank in UserRankList)
        {
            var item = (RectTransform)m_userRankPool.Spawn(m_userPrefab, m_content);
            item.GetComponent<UserRankUI>().Init(userRank);
            item.localPosition = Vector3.zero;
            item.localScale = Vector3.one;
        }
        m_loading.SetActive(false);
    }

    private void clearList()
    {
        m_userRankPool.DespawnAll();
    }
}
