/*
 * Generates repeatable high-score tables. Each table is seeded from id + level (+ update count),
 * so equal inputs give equal scores. Unity's global random state is saved before each run and
 * restored afterwards, so other random consumers keep their sequence. CreateScores fills
 * recordsCount entries, and UpdateScores lifts entries that are below the current score.
 */
using UnityEngine;

public static class HiScoresManager
{
    private static int maxScore = 1500;
    private static int recordsCount = 19;
    private static int scoreMultiplier = 5;

    private static int maxLevel = 10;

    private static Random.State randomState = Random.state;

    public static int MaxScore { get { return maxScore; } set { maxScore = value; } }

    public static int RecordsCount { set { recordsCount = value; } }

    public static int ScoreMultiplier { set { scoreMultiplier = value; } }

    public static System.Collections.Generic.List<int> CreateScores(int id, int level)
    {
        initRandomState(id, level);
        var scores = new System.Collections.Generic.List<int>();
        for (var i = 0; i < recordsCount; ++i)
            scores.Add(createScore(level));
        revertRandomState();
        return scores;
    }

    public static void UpdateScores(ref System.Collections.Generic.List<int> scores, int currentScore, int id, int level, int update)
    {
        initRandomState(id, level, update);
        for (var i = 0; i < scores.Count; ++i)
        {
            // An entry is replaced only by a value above its old one and, through forcedMax, below
            // currentScore.
            if (scores[i] >= currentScore) continue;
            var _score = createScore(level, currentScore);
            if (_score <= scores[i]) continue;
            scores[i] = _score;
        }
        revertRandomState();
    }

    private static int createScore(int level, int forcedMax = 0)
    {
        var min = 5;
        // With the defaults, 1500/5 = 300. At level 4 that gives 300*(0.5+0.5*4/10) = 210, and
        // from level 10 on the cap is 300.
        var max = (int)Mathf.Floor(level < maxLevel ? (maxScore / scoreMultiplier) * (0.5f + 0.5f * level / maxLevel) : (float)maxScore / scoreMultiplier);
        if (forcedMax > 0)
            max = (int)Mathf.Floor(forcedMax / scoreMultiplier) - 1;
        // The result is always a multiple of scoreMultiplier and never below 5.
        return Mathf.Max(min, scoreMultiplier * gaussIntRange(min, max, 2.5f));
    }

    private static void initRandomState(int id, int level, int updates = 0)
    {
        randomState = Random.state;
        var seed = id + level + updates;
        Random.InitState(seed);
    }

    private static void revertRandomState()
    {
        Random.state = randomState;
    }

    private static int gaussIntRange(int min, int max, float range)
    {
        // This averages two full uniform draws and one draw scaled by 0.5, over 2.5, which gives a
        // bell-shaped value in [0,1]. For example, draws 0.4, 0.6 and 0.8 give 1.4/2.5 = 0.56, and
        // with min 5 and max 210 that yields floor(119.8) = 119.
        var rangeFloor = (int)Mathf.Floor(range);
        var rangeFraction = range - rangeFloor;
        var value = 0f;
        for (var i = 0; i < rangeFloor; ++i)
            value += Random.value;
        if (rangeFraction > 0) value += Random.value * rangeFraction;
        value /= range;
        value = (max - min) * value + min;
        return Mathf.FloorToInt(value);
    }
}
