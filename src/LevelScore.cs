/*
 * Holds one level's score list and its update count.
 */
using System.Collections.Generic;

public class LevelScore
{
    public List<int> ScoreList = new List<int>();
    public int NumbersOfUpdate = 0;
}
