/*
 * Keeps a leaderboard in the Realtime Database under the hero-char node. InitDatabase sets the
 * editor database URL and subscribes to changes ordered by distance. Each change restarts
 * doUpdateRankList, which waits for the lobby, turns the snapshot into ranked entries and hands
 * them to GameControl. CallUpdateLeaderboard writes in the other direction, replacing the node
 * with GameModel's rank list through a transaction.
 */
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoardFirebase : MonoSingleton<LeaderBoardFirebase>
{
    private const int MaxScores = 5;
    public const string FIREBASE_APP = "hero-char";
    /// <summary>
    /// Assigned in StartListener, so CallUpdateLeaderboard needs InitDatabase to have run first.
    /// </summary>
    DatabaseReference reference;
    Coroutine m_updateRankList;

	void Awake () {
        DontDestroyOnLoad(this);
    }
    public void InitDatabase()
    {
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl("https://leaderboard-project.firebaseio.example/");
        
        StartListener();
    }
   
    void StartListener()
    {
        reference = FirebaseDatabase.DefaultInstance.GetReference(FIREBASE_APP);
        reference.OrderByChild("distance")
          .ValueChanged += OnLeaderboardChanged;
     
    }
    void OnLeaderboardChanged(object sender, ValueChangedEventArgs e)
    {
        if (e.DatabaseError != null)
        {
            Debug.Log(e.DatabaseError.Message);
            return;
        }
        // Only the newest snapshot is processed: a change arriving while an older one still waits
        // for the lobby stops the older coroutine.
        if (m_updateRankList != null)
        {
            StopCoroutine(m_updateRankList);
        }
        m_updateRankList = StartCoroutine(doUpdateRankList(sender, e));
    }

    IEnumerator doUpdateRankList(object sender, ValueChangedEventArgs e)
    {
        // Waits at least one frame and then until the state is LOBBY, so the list is pushed only
        // in the lobby.
        yield return null;
        while (GameState.Api.StateGameCurrent != STATE_IN_GAME.LOBBY)
        {
            yield return null;
        }

        Debug.Log("Received values for Leaders.");
        List<UserRankInfo> userRankList = new List<UserRankInfo>();
        // Snapshot order is ascending distance, so each entry goes in front and ranks count down
        // from the number of children: the best distance ends first, with rank 1.
        int countIndex = (e.Snapshot != null) ? (int)e.Snapshot.ChildrenCount : 0;
        if ((e.Snapshot != null) && (e.Snapshot.ChildrenCount > 0))
        {
            foreach (var childSnapshot in e.Snapshot.Children)
            {

                // Stops at the first child without a distance but keeps the entries already read,
                // whose ranks then stay above 1. For example, 5 children with a bad third one
                // leave ranks 5 and 4.
                if (childSnapshot.Child("distance") == null
                  || childSnapshot.Child("distance").Value == null)
                {
                    Debug.LogError("Bad data in sample.  Did you forget to call SetEditorDatabaseUrl with your project id?");
                    break;
                }
                else
                {
                    // Scores is parsed from the distance text, so a non-integer value makes
                    // long.Parse throw and ends the coroutine.
                    userRankList.Insert(0, new UserRankInfo { RankIndex = (countIndex), UserName = childSnapshot.Child("username").Value.ToString(), Scores = long.Parse(childSnapshot.Child("distance").Value.ToString())});
                    countIndex--;
                }
            }
        }
        m_updateRankList = null;
        ApiSingleton<GameControl>.Api.NotifyOnUpdateRankInfo(userRankList);
    }

    /// <summary>
    /// Ignores the current server data and writes up to MaxLeaderboard entries of GameModel's list,
    /// in list order, as username and distance maps. For example, 8 entries with a limit of 5 write
    /// the first 5.
    /// </summary>
    TransactionResult AddScoreTransaction(MutableData mutableData)
    {
        List<UserRankInfo> leaders = GameModel.Api.UserRankList;
        List<System.Object> maxScores = new List<System.Object>();
        int maxCount = leaders.Count > GameModel.Api.MaxLeaderboard ? GameModel.Api.MaxLeaderboard : leaders.Count;
        for (int i = 0; i < maxCount; i++)
        {
            Dictionary<string, System.Object> newScoreMap =new Dictionary<string, System.Object>();
            newScoreMap["username"] = leaders[i].UserName;
            newScoreMap["distance"] = leaders[i].Scores;
            maxScores.Add(newScoreMap);
        }


        mutableData.Value = maxScores;

        return TransactionResult.Success(mutableData);
    }
    #region Support Method
    /// <summary>
    /// Call Server to update LeaderBoard
    /// </summary>
    public void CallUpdateLeaderboard()
    {
        // The continuation is given no scheduler, so it may run off the main thread; it only logs.
        reference.RunTransaction(AddScoreTransaction)
          .ContinueWith(task =>
          {
              if (task.Exception != null)
              {
                  Debug.Log(task.Exception.ToString());
              }
              else if (task.IsCompleted)
              {
                  Debug.Log("Transaction complete.");
              }
          });
    }
    #endregion
}

public class UserData
{
    public string username;
    public long coin;
    public long distance;

    public UserData(string username, long coin, long distance)
    {
        this.username = username;
        this.coin = coin;
        this.distance = distance;
    }
}
