/*
 * Defines PlayerInfoWithScore, a player paired with a score, and Scorer, which fills such lists in
 * two ways. For local friends, fillLocalPlayersScore appends the player's own entry, then either
 * loads the per-level score file and lets HiScoresManager update it or asks HiScoresManager for
 * new scores, and writes the result back as XML. For Facebook friends, fillFacebookScores keeps
 * the list and callback in fields and fetches the server table, and onScore copies matching
 * scores, sorts highest first and invokes the callback. Init must receive a LocalPlayerCreator
 * before fillLocalPlayersScore runs.
 */
using Assets.Scripts.Shared.Socialization;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Xml;


public class PlayerInfoWithScore
{
    public PlayerInfoWithScore() { }

    public PlayerInfoWithScore(PlayerInfo info, int score)
    {
        this.info = info;
        this.score = score;
    }

    public string FacebookId
    {
        get { return info.FacebookUserID; }
    }
    public PlayerInfo info { get; private set; }
    public int score { get; set; }
}

public class Scorer
{
    LocalPlayerCreator _localPlayerCreator;
    /// <summary>
    /// The list and callback for the pending server request, read by onScore when the reply
    /// arrives.
    /// </summary>
    System.Action<List<PlayerInfoWithScore>> savedCallback;
    List<PlayerInfoWithScore> savedPlayerList;


    public void Init(LocalPlayerCreator localPlayerCreator)
    {
        _localPlayerCreator = localPlayerCreator;
    }

    public void fillLocalPlayersScore(List<PlayerInfoWithScore> playerInfoWithScores)
    {
        int levelIndex = getCurrentLevelIndex();
        // The player's entry is appended after the friends, so the copies by index below write
        // friend scores from the start of the list.
        addPlayerScore(playerInfoWithScores);
        if (isExistSavedFriendsScore(levelIndex))
        {
            loadScoresFromSave(levelIndex, playerInfoWithScores);
            saveFriendsScores(levelIndex, playerInfoWithScores);
        }
        else
        {
            createFriendsScores(levelIndex, playerInfoWithScores);
            saveFriendsScores(levelIndex, playerInfoWithScores);
        }
    }

    void saveFriendsScores(int levelIndex, List<PlayerInfoWithScore> playerInfoWithScores)
    {
        string directoryPath = LocalFriendsCreator.PathToLocalPlayersScore;
        string fullPathToFile = LocalFriendsCreator.GetFullPathToSaveScoreFile(levelIndex);
        if (!Directory.Exists(directoryPath))
        {
            Utils.FileUtils.CheckFilePathForWriting(directoryPath);
        }

        LevelScore levelScore;
        if (File.Exists(fullPathToFile))
        {
            levelScore = getLevelScoreFromFile(levelIndex);
            // NumbersOfUpdate counts saves of this level's file: it starts at 1 and grows by one
            // on each later save.
            levelScore.NumbersOfUpdate++;
        }
        else
        {
            levelScore = new LevelScore() { NumbersOfUpdate = 1 };
        }

        // Only non-player scores are stored; the player's entry is rebuilt from PlayerScore on
        // every fill.
        levelScore.ScoreList.Clear();
        foreach (var perInfo in playerInfoWithScores)
        {
            if (!perInfo.info.IsPlayer)
            {
                levelScore.ScoreList.Add(perInfo.score);
            }
        }

        // FileMode.Create truncates an older file, so a shorter list leaves no trailing XML.
        using (Stream file = new FileStream(fullPathToFile, FileMode.Create))
        {
            XmlTextWriter writerOverFile = new XmlTextWriter(file, System.Text.Encoding.UTF8);
            writerOverFile.Formatting = Formatting.Indented;
            serializer.Serialize(writerOverFile, levelScore);
        }
    }

    static LevelScore getLevelScoreFromFile(int levelIndex)
    {
        LevelScore levelScore;
        string fullPathToFile = LocalFriendsCreator.GetFullPathToSaveScoreFile(levelIndex);
        using (Stream file = new FileStream(fullPathToFile, FileMode.Open))
        {
            levelScore = serializer.Deserialize(file) as LevelScore;
            file.Close();
        }

        return levelScore;
    }

    void loadScoresFromSave(int levelIndex, List<PlayerInfoWithScore> playerScores)
    {
        LevelScore levelScore = getLevelScoreFromFile(levelIndex);
        // UpdateScores gets the saved list by ref with the player's score, local user id, level
        // and next update count; that count is bumped only in this in-memory copy, since
        // saveFriendsScores rereads the file and bumps its own.
        HiScoresManager.UpdateScores(ref levelScore.ScoreList, PlayerScore, ServerConstants.UniqueLocalUserID, levelIndex,
            ++levelScore.NumbersOfUpdate);
        for (int i = 0; i < levelScore.ScoreList.Count; i++)
        {
            // Scores are copied by position, so playerScores must hold at least as many entries as
            // ScoreList.
            playerScores[i].score = levelScore.ScoreList[i];
        }
    }

    bool isExistSavedFriendsScore(int levelIndex)
    {
        return File.Exists(LocalFriendsCreator.GetFullPathToSaveScoreFile(levelIndex));
    }

    static void createFriendsScores(int levelIndex,List<PlayerInfoWithScore> playerInfoWithScores)
    {
        List<int> scoreList = HiScoresManager.CreateScores(ServerConstants.UniqueLocalUserID, levelIndex);
        for (int i = 0; i < scoreList.Count; i++)
        {
            playerInfoWithScores[i].score = scoreList[i];
        }
    }

    void addPlayerScore(List<PlayerInfoWithScore> playerInfoWithScores)
    {
        playerInfoWithScores.Add(new PlayerInfoWithScore(_localPlayerCreator.PlayerInfo, PlayerScore));
    }

    /// <summary>
    /// Read from EndGameBehavior.Scores; ServerConstants and ServerManager read the same value for
    /// uploads and for the player's row.
    /// </summary>
    public static int PlayerScore
    {
        get { return EndGameBehavior.Scores; }
    }

    static int getCurrentLevelIndex()
    {
        return UI.Menu.GameController.Instance.CurrentLevel.NumberLevel;
    }

    public void fillFacebookScores(List<PlayerInfoWithScore> playerInfoWithoutScore, System.Action<List<PlayerInfoWithScore>> scoreAction)
    {
        savedCallback = scoreAction;
        savedPlayerList = playerInfoWithoutScore;
        ServerManager.GetScoreTable(onScore);
    }

    void onScore(Dictionary<string, int> scores)
    {
        foreach (PlayerInfoWithScore playerInfoWithScore in savedPlayerList)
        {
            // Players without a row in the table keep the score they already had.
            if (scores.ContainsKey(playerInfoWithScore.FacebookId))
            {
                playerInfoWithScore.score = scores[playerInfoWithScore.FacebookId];
            }
        }

        // Comparing player2 to player1 orders the highest score first, e.g. 50, 30, 10.
        savedPlayerList.Sort((PlayerInfoWithScore player1, PlayerInfoWithScore player2) => player2.score.CompareTo(player1.score));

        savedCallback.Invoke(savedPlayerList);
    }

    /// <summary>
    /// One serializer for LevelScore is shared by the read and write paths.
    /// </summary>
    static XmlSerializer serializer = new XmlSerializer(typeof(LevelScore));

}
