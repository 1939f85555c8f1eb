/*
 * Serializable data record holding one user's name, rank position and score total.
 */
using System;

[Serializable]
public class UserRankInfo
{
    public string UserName;
    public int RankIndex;
    public long Scores;
}
