using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved progress and the state of the current run. Saved values are written through
/// PropertyStore (one PlayerPrefs key per value) and read back from the ActiveProperties that
/// PropertyStore.Load hands to GameControl.
/// </summary>
public class GameModel : MonoSingleton<GameModel>
{
    #region Keys
    private const string KEY_GOLD = "Gold";
    /// <summary>
    /// Followed by the character's number; 1 when that character is unlocked.
    /// </summary>
    private const string KEY_UNLOCK_CHARACTER = "UnlockCharacter_";
    private const string KEY_SELECTED_CHARACTER = "SelectedCharacter";
    private const string KEY_PLAY_TUTORIAL = "PlayTutorial";
    private const string KEY_USER_NAME = "UserName";
    private const string KEY_USER_SCORES = "UserScores";
    private const string KEY_HIGH_SCORE = "HighScore";
    private const string KEY_DISTANCE_RANK = "DistanceRank";
    #endregion

    private const CHARACTER_TYPE FIRST_CHARACTER = CHARACTER_TYPE.COP;
    private const int MAX_BLOOD = 100;
    /// <summary>
    /// The action each tutorial step asks for, by StepTutorial.
    /// </summary>
    private static readonly STATE_ACTION_PLAYER[] TUTORIAL_ORDER =
    {
        STATE_ACTION_PLAYER.RUN_LEFT,
        STATE_ACTION_PLAYER.RUN_RIGHT,
        STATE_ACTION_PLAYER.LOW_JUMP,
        STATE_ACTION_PLAYER.SLIDER
    };

    #region Saved Data
    private long m_goldCurrent;
    private HashSet<int> m_unlockCharacters;
    public int SelectedCharacterCurrent;
    /// <summary>
    /// True once the first-run tutorial is done.
    /// </summary>
    public bool IsPlayTutorial;
    public UserRankInfo MyUserRank;
    public long HighScore;
    public long DistanceRank;
    #endregion

    #region Run State
    private int m_bloodCurrent;
    public long MetInGame;
    public long CoinInGame;
    public int CountKeep;
    public long MaxKeepRunning = 3;
    public int StepTutorial;
    public STATE_ACTION_PLAYER StateCurrent;
    public STATE_ACTION_PLAYER StateTempCurrent;
    public bool IsPlayerAction;
    /// <summary>
    /// Content key of the purchase waiting for the store or the rewarded video; empty when none.
    /// </summary>
    public string KeyStoreBuying = string.Empty;
    public int MaxLeaderboard = 20;
    public List<UserRankInfo> UserRankList = new List<UserRankInfo>();
    #endregion

    #region Monobehavi Event
    private void Awake()
    {
        Init();
    }
    #endregion

    #region Properties
    public long GoldCurrent
    {
        get
        {
            return m_goldCurrent;
        }
    }

    /// <summary>
    /// Kept within 0..100.
    /// </summary>
    public int BloodCurrent
    {
        get
        {
            return m_bloodCurrent;
        }
        set
        {
            m_bloodCurrent = Mathf.Clamp(value, 0, MAX_BLOOD);
        }
    }

    public int MaxStepTutorial
    {
        get
        {
            return TUTORIAL_ORDER.Length;
        }
    }
    #endregion

    #region Load
    /// <summary>
    /// Puts a new player's values in place: no gold, only the first character unlocked and
    /// selected, tutorial not done, no name and no scores. LoadPropertyAfterLoad then replaces
    /// them with what was saved.
    /// </summary>
    public void Init()
    {
        m_goldCurrent = 0;
        m_unlockCharacters = new HashSet<int> { (int)FIRST_CHARACTER };
        SelectedCharacterCurrent = (int)FIRST_CHARACTER;
        IsPlayTutorial = false;
        MyUserRank = new UserRankInfo { UserName = string.Empty };
        HighScore = 0;
        DistanceRank = 0;
        KeyStoreBuying = string.Empty;
        ResetModel();
    }

    public void LoadPropertyAfterLoad(ActiveProperties properties)
    {
        m_goldCurrent = properties.GetLong(KEY_GOLD, m_goldCurrent);
        foreach (CHARACTER_TYPE type in Enum.GetValues(typeof(CHARACTER_TYPE)))
        {
            if (properties.GetInt(KEY_UNLOCK_CHARACTER + (int)type, 0) == 1)
            {
                m_unlockCharacters.Add((int)type);
            }
        }
        SelectedCharacterCurrent = properties.GetInt(KEY_SELECTED_CHARACTER, SelectedCharacterCurrent);
        IsPlayTutorial = properties.GetInt(KEY_PLAY_TUTORIAL, IsPlayTutorial ? 1 : 0) == 1;
        MyUserRank.UserName = properties.GetString(KEY_USER_NAME, MyUserRank.UserName);
        MyUserRank.Scores = properties.GetLong(KEY_USER_SCORES, MyUserRank.Scores);
        HighScore = properties.GetLong(KEY_HIGH_SCORE, HighScore);
        DistanceRank = properties.GetLong(KEY_DISTANCE_RANK, DistanceRank);
    }
    #endregion

    #region Save
    /// <summary>
    /// Saves gold, unlocked characters, the selected character, the high score and the best
    /// distance.
    /// </summary>
    public void SaveGame()
    {
        PropertyStore.SetLong(KEY_GOLD, m_goldCurrent);
        foreach (int character in m_unlockCharacters)
        {
            PropertyStore.SetInt(KEY_UNLOCK_CHARACTER + character, 1);
        }
        PropertyStore.SetInt(KEY_SELECTED_CHARACTER, SelectedCharacterCurrent);
        PropertyStore.SetLong(KEY_HIGH_SCORE, HighScore);
        PropertyStore.SetLong(KEY_DISTANCE_RANK, DistanceRank);
        PropertyStore.Save();
    }

    public void SaveCharacterSelected()
    {
        PropertyStore.SetInt(KEY_SELECTED_CHARACTER, SelectedCharacterCurrent);
        PropertyStore.Save();
    }

    public void SavePlayTutorial()
    {
        PropertyStore.SetInt(KEY_PLAY_TUTORIAL, IsPlayTutorial ? 1 : 0);
        PropertyStore.Save();
    }

    public void SaveUserRank()
    {
        PropertyStore.SetString(KEY_USER_NAME, MyUserRank.UserName);
        PropertyStore.SetLong(KEY_USER_SCORES, MyUserRank.Scores);
        PropertyStore.Save();
    }
    #endregion

    #region Gold | Character
    public void ChangeGoldCurrent(long addGold)
    {
        m_goldCurrent += addGold;
    }

    public bool CheckUnLockCharacter(int characterIndex)
    {
        return m_unlockCharacters.Contains(characterIndex);
    }

    public void UnlockNewCharacter(CHARACTER_TYPE characterType)
    {
        m_unlockCharacters.Add((int)characterType);
    }
    #endregion

    #region Run
    /// <summary>
    /// Starts a run: full blood, no distance or coins, no keep running used, tutorial from its
    /// first step, no action under way and no input until the run begins.
    /// </summary>
    public void ResetModel()
    {
        BloodCurrent = MAX_BLOOD;
        MetInGame = 0;
        CoinInGame = 0;
        CountKeep = 0;
        StepTutorial = 0;
        StateCurrent = STATE_ACTION_PLAYER.NONE;
        StateTempCurrent = STATE_ACTION_PLAYER.NONE;
        IsPlayerAction = false;
    }

    public void ChangeBloodPlayer(int blood)
    {
        BloodCurrent += blood;
    }

    /// <summary>
    /// The action the current tutorial step asks for: RUN_LEFT, RUN_RIGHT, LOW_JUMP, SLIDER;
    /// NONE past the last step.
    /// </summary>
    public STATE_ACTION_PLAYER getStateTutorialCurrent()
    {
        if (StepTutorial < 0 || StepTutorial >= TUTORIAL_ORDER.Length)
        {
            return STATE_ACTION_PLAYER.NONE;
        }
        return TUTORIAL_ORDER[StepTutorial];
    }
    #endregion
}
